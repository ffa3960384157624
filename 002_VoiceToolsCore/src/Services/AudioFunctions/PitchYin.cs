/*
 * Declares an internal class with only an empty constructor and no members.
 */
namespace VoiceTools.Core.Services.AudioFunctions
{
    class PitchYin
    {
        public PitchYin()
        {

        }
    }
}
