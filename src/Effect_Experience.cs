/*
 * An empty component type; it declares no fields or methods.
 */
using UnityEngine;

public class Effect_Experience : MonoBehaviour
{
}
