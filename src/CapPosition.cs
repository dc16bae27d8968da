/*
 * Empty MonoBehaviour that declares no fields or methods.
 */
using UnityEngine;
using Live2D.Cubism.Core;
using Live2D.Cubism.Framework.LookAt;

public class CapPosition : MonoBehaviour
{
}
