/*
 * Checks how SelectedObject treats a list of container-and-model pairs. It covers mapping a
 * raycast hit back to the list entry whose model holds the collider, and keeping the list free of
 * duplicate pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Game
{
    public class SelectedObjectTests
    {
        /// <summary>
        /// Builds a container GameObject with a model GameObject parented under it, and wraps both
        /// in a SelectedObject.
        /// </summary>
        static SelectedObject Make(string name, out GameObject model)
        {
            GameObject container = new GameObject(name);
            model = new GameObject(name + "_model");
            model.transform.parent = container.transform;
            SelectedObject so = new SelectedObject();
            so.container = container;
            so.model = model;
            return so;
        }

        [Fact]
        public void AHitOnAPartOfASelectedModelGivesItsIndexAndOtherHitsGiveMinusOne()
        {
            PlayerLoop.Reset();
            GameObject m1, m2;
            List<SelectedObject> list = new List<SelectedObject>() { Make("one", out m1), Make("two", out m2) };
            GameObject part = new GameObject("part");
            // The collider sits on a child of the second model, so IsSelected must walk up from
            // the hit object to the model and report index 1, not the position of the part itself.
            part.transform.parent = m2.transform;
            part.transform.position = new Vector3(0, 0, 0);
            part.AddComponent<BoxCollider>();
            GameObject stranger = new GameObject("stranger");
            stranger.transform.position = new Vector3(10, 0, 0);
            stranger.AddComponent<BoxCollider>();

            RaycastHit hitPart;
            // Both rays start at z = -5 and travel along +z, so each one meets the box collider
            // centred on its own x.
            Assert.True(Physics.Raycast(new Ray(new Vector3(0, 0, -5), Vector3.forward), out hitPart));
            RaycastHit hitStranger;
            Assert.True(Physics.Raycast(new Ray(new Vector3(10, 0, -5), Vector3.forward), out hitStranger));

            Assert.Equal(1, SelectedObject.IsSelected(hitPart, list));
            Assert.Equal(-1, SelectedObject.IsSelected(hitStranger, list));
            // A default RaycastHit carries no collider, and the expected result for it is -1, the
            // same as for a miss.
            Assert.Equal(-1, SelectedObject.IsSelected(new RaycastHit(), list));
        }

        [Fact]
        public void TheSameContainerAndModelIsAddedOnceAndRemovedByAnyEntryForIt()
        {
            PlayerLoop.Reset();
            GameObject model;
            SelectedObject so = Make("one", out model);
            // This is a separate instance holding the same container and model, so the assertions
            // below show that entries are matched by those two fields rather than by reference.
            SelectedObject again = new SelectedObject() { container = so.container, model = model };
            List<SelectedObject> list = new List<SelectedObject>();

            Assert.True(SelectedObject.Add_(so, list));
            Assert.False(SelectedObject.Add_(again, list));
            // Add with an already present pair leaves the list at one entry, as Add_ reported
            // false for it.
            SelectedObject.Add(again, list);
            Assert.Single(list);
            Assert.True(SelectedObject.isExist(again, list));

            // Removing through the second instance still empties the list, although only the first
            // instance was stored.
            SelectedObject.Remove(again, list);
            Assert.Empty(list);
        }
    }
}
