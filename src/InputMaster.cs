/*
 * Builds the player's input actions in code, each bound to a keyboard key or mouse control, except
 * Movement, which gets a WASD 2D-vector composite in the constructor. Enable and Disable switch
 * every action on or off together through All, and a disabled action reads no input.
 */
using UnityEngine.InputSystem;

//the input system's controls class: one map, StandardPlayer
public class InputMaster
{
    public class StandardPlayerActions
    {
        public InputAction Movement = new InputAction("Movement", InputActionType.Value);
        public InputAction Look = new InputAction("Look", InputActionType.Value, "<Mouse>/delta");
        public InputAction Jump = new InputAction("Jump", InputActionType.Button, "<Keyboard>/space");
        public InputAction Crouch = new InputAction("Crouch", InputActionType.Button, "<Keyboard>/leftCtrl");
        public InputAction Shoot = new InputAction("Shoot", InputActionType.Button, "<Mouse>/leftButton");
        public InputAction Secondary = new InputAction("Secondary", InputActionType.Button, "<Mouse>/rightButton");
        public InputAction ScrollWeapon = new InputAction("ScrollWeapon", InputActionType.Value, "<Mouse>/scroll/y");
        public InputAction LastWeapon = new InputAction("LastWeapon", InputActionType.Button, "<Keyboard>/q");
        public InputAction Menu = new InputAction("Menu", InputActionType.Button, "<Keyboard>/escape");

        /// <summary>
        /// A new array is built on each read, and an action added to the class but not listed here
        /// is never touched by Enable or Disable.
        /// </summary>
        public InputAction[] All => new[] { Movement, Look, Jump, Crouch, Shoot, Secondary, ScrollWeapon, LastWeapon, Menu };
    }

    public StandardPlayerActions StandardPlayer { get; } = new StandardPlayerActions();

    public InputMaster()
    {
        // With the composite's default normalized mode, holding W and D together gives about
        // (0.71, 0.71) rather than (1, 1).
        StandardPlayer.Movement.AddCompositeBinding("2DVector")
            .With("Up", "<Keyboard>/w")
            .With("Down", "<Keyboard>/s")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d");
    }

    public void Enable()
    {
        foreach (InputAction action in StandardPlayer.All) { action.Enable(); }
    }

    public void Disable()
    {
        foreach (InputAction action in StandardPlayer.All) { action.Disable(); }
    }
}
