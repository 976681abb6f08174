/// <summary>
/// Declares the shared enumerations: scene and geometry states such as wall positions, face types
/// and hole states, UI, input and rendering modes, and networking states and options in the Photon
/// Unity Networking style. These include peer states, disconnect causes and send targets. Each
/// member has an explicit value, so reordering members does not change the numbers they stand for.
/// </summary>
public enum AnimTypeEnum
{
    Empty = 0,
    Rotation = 1,
    Move = 2,
    x = 3,
    y = 4,
    z = 5,
}

public enum AtPosition
{
    Empty = 0,
    AtWall = 1,
    AtCeiling = 2,
    AtFloor = 3,
    AtOther = 4,
}

public enum CharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,
}

public enum ClientType
{
    Empty = 0,
    Master = 1,
    Client = 2,
}

public enum CloudServerRegion
{
    EU = 0,
    US = 1,
    Asia = 2,
    Japan = 3,
}

public enum CompanyName
{
    Empty = 0,
    Mellevia = 1,
    ZendeZa = 2,
    ELBEVIA = 3,
    ZTL = 4,
}

public enum ConnectionState
{
    Disconnected = 0,
    Connecting = 1,
    Connected = 2,
    Disconnecting = 3,
    InitializingApplication = 4,
}

/// <summary>
/// Backed by byte, so 255 is the largest possible value, and None takes it.
/// </summary>
public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    None = 255,
}

/// <summary>
/// Values are fixed codes rather than a sequence. The obsolete names share 1040 and 1041 with their
/// replacements, so ToString on those numbers may return either name.
/// </summary>
public enum DisconnectCause
{
    ExceptionOnConnect = 1023,
    SecurityExceptionOnConnect = 1022,
    [System.Obsolete("Replaced by clearer: DisconnectByClientTimeout")]
    TimeoutDisconnect = 1040,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039,
    [System.Obsolete("Replaced by clearer: DisconnectByServerTimeout")]
    DisconnectByServer = 1041,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    DisconnectByServerUserLimit = 1042,
    Exception = 1026,
    InvalidRegion = 32756,
    MaxCcuReached = 32757,
}

public enum FaceTypeName
{
    Empty = 0,
    Face_Full = 1,
    Face_Balcony = 2,
    Face_Sub = 3,
    wall_inner = 4,
    wall_outer = 5,
    wall_footLine = 6,
}

public enum HoleState
{
    Empty = 0,
    Inside = 1,
    Outside = 2,
    Border = 3,
}

public enum HomeTypeDataState
{
    Empty = 0,
    NoFace = 1,
    Error = 2,
    Success = 3,
    NoRoom = 4,
    IsNull = NoRoom,
}

/// <summary>
/// Internal, so it is visible only within its own assembly.
/// </summary>
internal enum JoinType
{
    CreateGame = 0,
    JoinGame = 1,
    JoinRandomGame = 2,
    JoinOrCreateOnDemand = 3,
}

public enum LightShaftsShadowmapMode
{
    Dynamic = 0,
    Static = 1,
}

/// <summary>
/// Backed by byte, like CustomAuthenticationType.
/// </summary>
public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2,
}

public enum MouseActive
{
    Empty = 0,
    MouseButtonUp0 = 1,
    MouseButtonUp1 = 2,
}

public enum NetOpType
{
    Empty = 0,
    GetLists = 1,
    CreateRoom = 2,
    Join = 3,
}

public enum OSVersion
{
    Unknown = 0,
    WinXP = 1,
    WinVista = 2,
    Win2000 = 3,
    Win7 = 4,
    Win8 = 5,
}

public enum OnSerializeRigidBody
{
    OnlyVelocity = 0,
    OnlyAngularVelocity = 1,
    All = 2,
}

public enum OnSerializeTransform
{
    OnlyPosition = 0,
    OnlyRotation = 1,
    OnlyScale = 2,
    PositionAndRotation = 3,
    All = 4,
}

public enum OpenFileType
{
    Empty = 0,
    Exist = 1,
    Myself = 2,
    None = Empty,
}

public enum PeerState
{
    /// <summary>
    /// Numbers run without gaps from 0 to 19 in declaration order.
    /// </summary>
    Uninitialized = 0,
    PeerCreated = 1,
    Connecting = 2,
    Connected = 3,
    Queued = 4,
    Authenticated = 5,
    JoinedLobby = 6,
    DisconnectingFromMasterserver = 7,
    ConnectingToGameserver = 8,
    ConnectedToGameserver = 9,
    Joining = 10,
    Joined = 11,
    Leaving = 12,
    DisconnectingFromGameserver = 13,
    ConnectingToMasterserver = 14,
    ConnectedComingFromGameserver = 15,
    QueuedComingFromGameserver = 16,
    Disconnecting = 17,
    Disconnected = 18,
    ConnectedToMaster = 19,
}

public enum PhotonLogLevel
{
    ErrorsOnly = 0,
    Informational = 1,
    Full = 2,
}

public enum PhotonTargets
{
    All = 0,
    Others = 1,
    MasterClient = 2,
    AllBuffered = 3,
    OthersBuffered = 4,
}

public enum PlatformType
{
    Empty = 0,
    Windows = 1,
    Android = 2,
}

public enum PolyPositionState
{
    Empty = 0,
    OutsideSeparate = 1,
    OutsideAdjoin = 2,
    InsideSeparate = 3,
    InsideAdjoin = 4,
    Overlapping = 5,
    ReverseInsideAdjoin = 6,
}

public enum RenderButtonType
{
    Empty = 0,
    Ogg = 1,
    Static = 2,
    Pano = 3,
    none = Empty,
}

public enum RoleType
{
    Empty = 0,
    Local = 1,
    Net = 2,
}

public enum RotationAxes
{
    MouseXAndY = 0,
    MouseX = 1,
    MouseY = 2,
}
