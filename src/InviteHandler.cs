/*
 * An empty MonoBehaviour component that declares no fields or methods.
 */
using System;
using UnityEngine;

[Serializable]
public class InviteHandler : MonoBehaviour
{
}
