/*
 * Declares a filter class with only an empty parameterless constructor and no state.
 */
namespace VoiceTools.Core.Services.AudioFunctions.Filters
{
    public class LMSFilter
    {
        public LMSFilter()
        {
        }
    }
}
