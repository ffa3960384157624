/*
 * Declares no members beyond those of ViewModelBase.
 */
namespace VoiceTools.Core.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
    }
}
