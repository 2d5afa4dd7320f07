/*
 * A component with no members, so it adds no behaviour itself.
 */
using UnityEngine;

public class EffectReturn : MonoBehaviour
{
}
