/*
 * Loads a named advert from per-platform unit IDs, then shows it by name.
 */
using System.Threading.Tasks;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IAdMobService
    {
        Task LoadAdvertAsync(string name, string adUnitID_Android, string adUnitID_IOS);
        Task ShowAdAsync(string name);
    }
}
