using System;
using UnityEngine;

[Serializable]
public class InviteHandler : MonoBehaviour
{
    public virtual void Main()
    {
    }
}
