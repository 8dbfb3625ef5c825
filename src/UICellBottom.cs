/*
 * Data-only component holding a cell's message text and option index.
 */
using UnityEngine;

public class UICellBottom : MonoBehaviour
{
    public string message;
    public int    optionIndex;
}
