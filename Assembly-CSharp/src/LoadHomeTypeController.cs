/*
 * 户型加载控制器. LoadXMLController looks it up with FindObjectOfType when it wakes and keeps the
 * reference; nothing is called on it.
 */
using UnityEngine;

public class LoadHomeTypeController : MonoBehaviour
{
}
