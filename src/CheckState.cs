/*
 * Two states: None, the default value 0, and Check.
 */
namespace Construction
{
    public enum CheckState
    {
        None,
        Check
    }
}
