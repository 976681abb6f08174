// Stand-in for Photon.MonoBehaviour (Photon PUN classic 1.x): a MonoBehaviour that finds the PhotonView of its object.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
