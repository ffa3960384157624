namespace VoiceTools.Core.Controls
{
    /// <summary>
    /// The surface a CanvasView renders onto.
    /// </summary>
    public interface ICanvas
    {
    }
}
