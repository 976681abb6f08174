// Stand-in for PhotonStream (Photon PUN classic 1.x): the values an observed component writes or reads in OnPhotonSerializeView, in order.
using System.Collections.Generic;

public class PhotonStream
{
    bool write;
    Queue<object> data;

    public PhotonStream(bool write, object[] incomingData)
    {
        this.write = write;
        data = incomingData == null ? new Queue<object>() : new Queue<object>(incomingData);
    }

    public bool isWriting
    {
        get { return write; }
    }

    public void SendNext(object obj)
    {
        if (!write)
        {
            UnityEngine.Debug.LogError("Error: you cannot write/send to a stream that is being read!");
            return;
        }
        data.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        if (write)
        {
            UnityEngine.Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        return data.Dequeue();
    }
}
