/*
 * Three states: Zero, the default value 0, then Up and Down.
 */
namespace Construction
{
    public enum ManipulatorState
    {
        Zero,
        Up,
        Down
    }
}
