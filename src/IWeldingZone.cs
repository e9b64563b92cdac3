/*
 * Callback that a WeldingZone makes on its first weld while an action is set.
 */
namespace Construction
{
    public interface IWeldingZone
    {
        void OnWeldingZone();
    }
}
