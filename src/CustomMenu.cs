/*
 * Base for menus that receive a success or failure result.
 */
using UnityEngine;

public abstract class CustomMenu : MonoBehaviour {
	public abstract void returnFromItunes(bool success);
}
