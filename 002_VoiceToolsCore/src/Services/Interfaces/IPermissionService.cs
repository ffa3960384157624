/*
 * Permission service contract, which declares no members.
 */
namespace VoiceTools.Core.Services.Interfaces
{
    public interface IPermissionService
    {
    }
}
