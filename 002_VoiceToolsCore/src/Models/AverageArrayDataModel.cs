/*
 * A model class with only an empty constructor and no state.
 */
namespace VoiceTools.Core.Models
{
    public class AverageArrayDataModel
    {
        public AverageArrayDataModel()
        {
        }
    }
}
