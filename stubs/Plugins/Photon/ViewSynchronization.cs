// Stand-in for ViewSynchronization (Photon PUN classic 1.x): how a PhotonView sends its observed component.
public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange,
}
