// For the log only: the screens of a UI root (its children below the UIRoot, such as ClientInit's
// Login or Register) that are active, written each time they change, so the log shows how far the
// start got. It changes nothing in the scene.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public sealed class ScreenWatch
    {
        readonly PlayerLog log;
        string last = "";

        public ScreenWatch(PlayerLog log)
        {
            this.log = log;
        }

        public void Check()
        {
            if (UIRoot.list.Count == 0) return;
            UIRoot root = UIRoot.list[0];
            if (root == null) return;
            List<string> active = new List<string>();
            foreach (Transform child in root.transform)
            {
                if (child.gameObject.activeSelf && child.GetComponent<Camera>() == null) active.Add(child.name);
            }
            string now = Application.loadedLevelName + ": " + root.name + " shows " + string.Join(", ", active.ToArray());
            if (now == last) return;
            last = now;
            log.Write("Player: " + now);
        }
    }
}
