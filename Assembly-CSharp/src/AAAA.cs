/*
 * Holds a single sphere GameObject reference set in the inspector, and has no behaviour of its
 * own.
 */
using UnityEngine;
using HomeTypeCore;

public class AAAA : MonoBehaviour
{
    public GameObject sphere;
}
