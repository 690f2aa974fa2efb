/*
 * Carries the minimum age that AgeGatePrompt.Init reads when the gate opens.
 */
namespace UI
{
    public class AgeGateInfo : IViewInfo
    {
        public int minimumAge = 13;

        public AgeGateInfo(int minimumAge)
        {
            this.minimumAge = minimumAge;
        }
    }
}
