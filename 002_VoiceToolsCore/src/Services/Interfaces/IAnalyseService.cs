/*
 * Records and analyses a sample into AnalyseData, raising StateChanged on State changes;
 * StopRecording, Cancel and CleanUp end it.
 */
using System;
using System.Threading.Tasks;
using VoiceTools.Core.Models;

namespace VoiceTools.Core.Services.Interfaces
{
    public interface IAnalyseService
    {
        event EventHandler StateChanged;

        AnalyseService.StateEnum State { get; set; }

        Task<AnalyseData> RecordAndAnalyse();
        void StopRecording();
        void Cancel();
        void CleanUp();
    }
}
