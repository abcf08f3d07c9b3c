/*
 * Marker with no members: Player.Start leaves the tint of any sprite whose object carries it
 * unchanged.
 */
using UnityEngine;

public class IgnoreColorChange : MonoBehaviour
{

}
