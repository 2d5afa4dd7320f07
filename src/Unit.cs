/*
 * A component that declares no members and so adds no behaviour.
 */
using UnityEngine;

public class Unit : MonoBehaviour
{
}
