/*
 * Declares a PanelController subtype that adds no members of its own.
 */
using UnityEngine;

public class RoomStyleSelectController : PanelController
{
}
