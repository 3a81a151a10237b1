/*
 * Declares a PopupScreen subclass that adds no fields or methods.
 */
using UnityEngine;

public class DefeatFanfarePopup : PopupScreen {
}
