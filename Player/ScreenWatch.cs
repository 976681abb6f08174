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

        /// The screens the first UI root shows: its active children other than the UI camera (none
        /// without a root).
        public static List<string> Showing()
        {
            List<string> active = new List<string>();
            UIRoot root = FirstRoot();
            if (root == null) return active;
            foreach (Transform child in root.transform)
            {
                if (child.gameObject.activeSelf && child.GetComponent<Camera>() == null) active.Add(child.name);
            }
            return active;
        }

        static UIRoot FirstRoot()
        {
            return UIRoot.list.Count > 0 ? UIRoot.list[0] : null;
        }

        public void Check()
        {
            UIRoot root = FirstRoot();
            if (root == null) return;
            string now = Application.loadedLevelName + ": " + root.name + " shows " + string.Join(", ", Showing().ToArray());
            if (now == last) return;
            last = now;
            log.Write("Player: " + now);
        }
    }
}
