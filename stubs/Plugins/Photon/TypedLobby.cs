// Stand-in for TypedLobby (Photon PUN classic 1.x): names a lobby; the in-process server has one lobby, so it is accepted and ignored.
public class TypedLobby
{
    public string Name = "";

    public static readonly TypedLobby Default = new TypedLobby();
}
