/*
 * Component carrying a single string value, empty unless set.
 */
using UnityEngine;

public class StringHolder : MonoBehaviour
{
	public string Value = string.Empty;
}
