/*
 * Declares a PopupScreen subclass that adds no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPopup : PopupScreen {
}
