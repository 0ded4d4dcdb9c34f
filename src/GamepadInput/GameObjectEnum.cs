/*
 * Gamepad identifiers for sticks and pad, twelve buttons, and indexes.
 */
namespace GamepadInput
{
    public enum Axis
    {
        LS,
        RS,
        Dpad,
    }

    public enum Button
    {
        A, B, Y, X, RT, LT, RS, LS, LB, RB, Back, Start
    }

    /// <summary>
    /// Zero is declared last, so its numeric value is five.
    /// </summary>
    public enum Index
    {
        Any,
        One,
        Two,
        Three,
        Four,
        Zero
    }
}
