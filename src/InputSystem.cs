using UnityEngine.InputSystem;

/// <summary>
/// The class generated from the project's input actions: a "Player" map with Move (a Vector2 from
/// the left/right arrows and A/D) and Launch (Space).
/// </summary>
public class InputSystem
{
    public PlayerActions Player;

    public InputSystem()
    {
        var map = new InputActionMap("Player");
        var move = map.AddAction("Move");
        move.AddCompositeBinding("2DVector")
            .With("Left", "<Keyboard>/leftArrow")
            .With("Right", "<Keyboard>/rightArrow")
            .With("Left", "<Keyboard>/a")
            .With("Right", "<Keyboard>/d");
        Player = new PlayerActions { map = map, Move = move, Launch = map.AddAction("Launch", binding: "<Keyboard>/space") };
    }

    public struct PlayerActions
    {
        internal InputActionMap map;
        public InputAction Move;
        public InputAction Launch;
        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }
}
