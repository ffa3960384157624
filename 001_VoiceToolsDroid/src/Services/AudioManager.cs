/*
 * Records 16-bit PCM from the microphone into a caller's buffer, plays recorded samples back,
 * synthesizes a tone, and encodes PCM as AAC into an MP4 file on Android. OpenAsync has to succeed
 * first: it sets Frequency, and playback, recording and tone all return early or throw while
 * Frequency is null. A recording is tracked by the _audioRecord field, swapped under lock(this),
 * and by the single-slot semaphore _audioRecordLock, which is held from the start of a recording
 * until its background loop ends. Playback and tone loops end when their track field is cleared or
 * replaced by StopPlay, StopTone or a newer call.
 */
using Android.Content;
using Android.Media;
using Android.OS;
using Java.Nio;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using VoiceTools.Core.Models;
using VoiceTools.Core.Services;
using VoiceTools.Core.Services.Interfaces;
using Xamarin.Essentials;
using ThreadPriority = Android.OS.ThreadPriority;

[assembly: Xamarin.Forms.Dependency(typeof(VoiceTools.Droid.Services.AudioManager))]

namespace VoiceTools.Droid.Services
{
    public class AudioManager : IAudioManager
    {
        /// <summary>
        /// Turns the samples into bytes and feeds them through a mono AAC encoder. Each round
        /// queues at most one input chunk, then drains every encoded buffer that is ready into the
        /// muxer. Cancellation is checked once per round and surfaces as TaskCanceledException.
        /// </summary>
        public async Task SaveToMP4Async(short[] audioData, int sampleRate, string filename, CancellationToken cancellationToken)
        {
            // Microseconds to wait in each dequeue call, so the loop polls instead of blocking.
            int timeoutUs = 250;
            // Two bytes per 16-bit sample, so 1000 samples become 2000 bytes.
            var rawBytes = new byte[audioData.Length * 2];
            System.Buffer.BlockCopy(audioData, 0, rawBytes, 0, rawBytes.Length);
            using var encoder = MediaCodec.CreateEncoderByType("audio/mp4a-latm");
            var outputFormat = new MediaFormat();
            outputFormat.SetString(MediaFormat.KeyMime, "audio/mp4a-latm");
            outputFormat.SetInteger(MediaFormat.KeyChannelCount, 1);
            outputFormat.SetInteger(MediaFormat.KeySampleRate, sampleRate);
            outputFormat.SetInteger(MediaFormat.KeyBitRate, 65536);
            outputFormat.SetInteger(MediaFormat.KeyAacProfile, (int)MediaCodecProfileType.Aacobjecthe);

            encoder.Configure(outputFormat, null, null, MediaCodecConfigFlags.Encode);
            encoder.Start();
            var info = new MediaCodec.BufferInfo();
            // Any existing file at the path is removed before the muxer writes to it.
            if (System.IO.File.Exists(filename))
            {
                System.IO.File.Delete(filename);
            }

            using var muxer = new MediaMuxer(filename, MuxerOutputType.Mpeg4);
            // Track index for WriteSampleData, assigned when the encoder reports its output
            // format; the muxer is not started until then.
            int outIndex = 0;
            int position = 0;
            bool endOfStream = false;

            // After the last input is queued, the encoder is drained until its end of stream.
            while (position < rawBytes.Length || !endOfStream)
            {
                if(cancellationToken.IsCancellationRequested)
                {
                    throw new TaskCanceledException();
                }

                // Once every byte has been queued, no input buffer is requested and -1 skips the
                // input step, so the round only drains output.
                int inIndex = position < rawBytes.Length ? encoder.DequeueInputBuffer(timeoutUs) : -1;
                if (inIndex >= 0)
                {
                    ByteBuffer buffer;
                    // Above Lollipop the per-index getter is used; older releases index into the
                    // buffer array.
                    if (Build.VERSION.SdkInt > BuildVersionCodes.Lollipop)
                    {
                        buffer = encoder.GetInputBuffer(inIndex);
                    }
                    else
                    {
                        buffer = encoder.GetInputBuffers()[inIndex];
                    }
                    buffer.Clear();
                    // A chunk is capped by the buffer's capacity: with a limit of 8192 and 10000
                    // bytes left, 8192 go in now and 1808 in the next round.
                    var length = Math.Min(buffer.Limit(), rawBytes.Length - position);
                    buffer.Put(rawBytes, position, length);
                    position += length;
                    // Timestamp in microseconds from the sample count reached after this chunk. At
                    // 44100 Hz, 88200 bytes means 44100 samples, which gives 1,000,000 µs. The
                    // chunk that consumes the last byte carries the EndOfStream flag.
                    encoder.QueueInputBuffer(inIndex, 0, length, 1000L * 1000 * (position/2) / sampleRate, position >= rawBytes.Length ? MediaCodecBufferFlags.EndOfStream : 0);
                }

                int outputBufferId = encoder.DequeueOutputBuffer(info, timeoutUs);
                // Drains until the encoder reports nothing ready, handling format changes and data
                // buffers as they arrive.
                while (outputBufferId != (int)MediaCodecInfoState.TryAgainLater)
                {
                    if (outputBufferId >= 0)
                    {
                        ByteBuffer encodedData;
                        if (Build.VERSION.SdkInt > BuildVersionCodes.Lollipop)
                        {
                            encodedData = encoder.GetOutputBuffer(outputBufferId);
                        }
                        else
                        {
                            encodedData = encoder.GetOutputBuffers()[outputBufferId];
                        }
                        // Narrows the buffer to the valid encoded bytes the encoder described in
                        // info.
                        encodedData.Position(info.Offset);
                        encodedData.Limit(info.Offset + info.Size);
                        muxer.WriteSampleData(outIndex, encodedData, info);
                        encoder.ReleaseOutputBuffer(outputBufferId, false);
                        // Taken from each written buffer; the outer loop ends only when all input
                        // is queued and a buffer flagged EndOfStream has come out.
                        endOfStream = (info.Flags & MediaCodecBufferFlags.EndOfStream) != 0;
                    }
                    else if (outputBufferId == (int)MediaCodecInfoState.OutputFormatChanged)
                    {
                        // The track can only be added once the real output format is known, and
                        // the muxer has to be started before any sample is written.
                        outIndex = muxer.AddTrack(encoder.OutputFormat);
                        muxer.Start();
                    }
                    outputBufferId = encoder.DequeueOutputBuffer(info, timeoutUs);
                }
            }
            encoder.Stop();
            encoder.Release();
            encoder.Dispose();

            muxer.Stop();
            muxer.Release();
            muxer.Dispose();
        }

        /// <summary>
        /// Source used for every AudioRecord created in ListenAsync.
        /// </summary>
        AudioSource _audioSource = AudioSource.VoiceRecognition;
        AudioTrack _audioTrack;
        AudioTrack _audioTrackTone;
        AudioRecord _audioRecord;
        /// <summary>
        /// Count 1: a recording takes it in ListenAsync and its capture loop gives it back, so
        /// waiting on it means waiting for the recording to end.
        /// </summary>
        SemaphoreSlim _audioRecordLock = new SemaphoreSlim(1);
        bool _stop;

        /// <summary>
        /// Stays null until OpenAsync finds an accepted rate. After that it is the sample rate used
        /// for recording, playback and the tone.
        /// </summary>
        public int? Frequency
        {
            get;
            private set;
        }

        public bool HardwareNoiseCancellation
        {
            get;
            private set;
        }

        /// <summary>
        /// When true, recording and playback use stereo channel masks instead of mono.
        /// </summary>
        public bool StereoRecord
        {
            get;
            private set;
        }
        /// <summary>
        /// The quality setting Frequency was chosen for; a different value on a later OpenAsync
        /// makes it probe rates again.
        /// </summary>
        bool _highQuality;

        /// <summary>
        /// Treats a music-stream volume of 0 or 1 step as zero.
        /// </summary>
        public bool IsVolumeZero()
        {
            var audiomanager = (Android.Media.AudioManager)MainActivity.Context.GetSystemService(Context.AudioService);
            return audiomanager.GetStreamVolume(Stream.Music) <= 1;
        }

        /// <summary>
        /// Asks for microphone permission and throws UnauthorizedAccessException if it is denied.
        /// It then sets up routing and returns a usable sample rate, cached in Frequency.
        /// </summary>
        public async Task<int> OpenAsync(bool highQuality, bool useBluetooth, bool useHardwareNoiseCancelation)
        {
            var audiomanager = (Android.Media.AudioManager)MainActivity.Context.GetSystemService(Context.AudioService);
            HardwareNoiseCancellation = useHardwareNoiseCancelation;
            // The permission check and request run on the main thread, and a denial throws out of
            // this await.
            await MainThread.InvokeOnMainThreadAsync(async () => {
                var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
                if (status != PermissionStatus.Granted)
                    status = await Permissions.RequestAsync<Permissions.Microphone>();
                if (status != PermissionStatus.Granted)
                    throw new UnauthorizedAccessException("Could not obtain permission to access the microphone.");
            });
            // Routing changes are best-effort; any failure is ignored and opening continues.
            try
            {
                audiomanager.MicrophoneMute = false;
                audiomanager.Mode = Mode.Normal;
                audiomanager.SpeakerphoneOn = true;
                if (useBluetooth)
                {
                    audiomanager.StartBluetoothSco();
                }
            }
            catch
            {

            }
            try
            {
                // Raises the calling thread's priority if the platform allows it; failures are
                // ignored.
                Android.OS.Process.SetThreadPriority(ThreadPriority.UrgentAudio);
            }
            catch
            {
            }
            // The cached rate is reused unless nothing has been chosen yet or the quality setting
            // changed.
            if (!Frequency.HasValue || _highQuality != highQuality)
            {
                _highQuality = highQuality;
                var rate = audiomanager.GetProperty(Android.Media.AudioManager.PropertyOutputSampleRate);
                var defaultfreq = 44100;
                // TryParse writes 0 to defaultfreq when it fails, which replaces the 44100 set
                // above, so the next line puts 44100 back.
                int.TryParse(rate, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out defaultfreq);
                if (defaultfreq == 0) defaultfreq = 44100;

                var frequences = new List<int>();
                // The device rate comes first. With 48000 the list is 48000, 44100, 32000, 22050,
                // 16000, and the duplicate 48000 is skipped.
                if (highQuality)
                {
                    frequences.Add(defaultfreq);
                    if (!frequences.Contains(44100)) frequences.Add(44100);
                    if (!frequences.Contains(48000)) frequences.Add(48000);
                    if (!frequences.Contains(32000)) frequences.Add(32000);
                    if (!frequences.Contains(22050)) frequences.Add(22050);
                    if (!frequences.Contains(16000)) frequences.Add(16000);
                }
                else
                {
                    // Starts from half the device rate. With 48000 the list is 24000, 22050,
                    // 16000, 32000, 44100, 48000, and the second 24000 is skipped.
                    frequences.Add(defaultfreq / 2);
                    if (!frequences.Contains(22050)) frequences.Add(22050);
                    if (!frequences.Contains(24000)) frequences.Add(24000);
                    if (!frequences.Contains(16000)) frequences.Add(16000);
                    if (!frequences.Contains(32000)) frequences.Add(32000);
                    if (!frequences.Contains(44100)) frequences.Add(44100);
                    if (!frequences.Contains(48000)) frequences.Add(48000);
                }

                AudioRecord recorder = null;
                foreach (var frequency in frequences)
                {
                    try
                    {
                        //try mono
                        var minbuffer = AudioRecord.GetMinBufferSize(frequency, ChannelIn.Mono, Android.Media.Encoding.Pcm16bit);
                        // A positive minimum buffer size means the rate is accepted for mono
                        // 16-bit PCM. The first accepted rate in list order is stored and
                        // returned; a rate that throws is skipped.
                        if (minbuffer > 0)
                        {
                            AnalyticsService.TrackEventInternal($"Audio {frequency}");
                            Frequency = frequency;
                            return frequency;
                        }
                    }
                    catch (System.Exception)
                    {
                        continue;
                    }
                    finally
                    {
                        try
                        {
                            recorder?.Stop();
                        }
                        catch
                        {

                        }
                        try
                        {
                            recorder?.Release();
                        }
                        catch
                        {

                        }
                        try
                        {
                            recorder?.Dispose();
                        }
                        catch
                        {

                        }
                    }
                }
                // Reached only when every candidate rate is rejected or throws.
                AnalyticsService.TrackEventInternal("Audio NOT SUPPORTED");
                throw new System.Text.DecoderFallbackException("Tried multiple sample rates and could not get any audio data");
            }
            else
            {
                return Frequency.Value;
            }
        }


        /// <summary>
        /// Stops the tone, playback and recording, then restores normal mode, stops Bluetooth SCO
        /// and turns the speaker off. Unlike StopListenAsync, it does not wait for the capture loop
        /// to finish.
        /// </summary>
        public void Close()
        {
            StopTone();
            StopPlay();

            // The same lock ListenAsync and its capture loop hold when they set or clear
            // _audioRecord.
            lock (this)
            {
                try
                {
                    _audioRecord?.Stop();
                }
                catch
                {

                }
                try
                {
                    _audioRecord?.Release();
                }
                catch
                {

                }
                try
                {
                    _audioRecord?.Dispose();
                }
                catch
                {

                }
                // With the field cleared, the capture loop sees its recorder is no longer current
                // and exits.
                _audioRecord = null;
            }

            try
            {
                var audiomanager = (Android.Media.AudioManager)MainActivity.Context.GetSystemService(Context.AudioService);
                audiomanager.Mode = Mode.Normal;
                audiomanager.StopBluetoothSco();
                audiomanager.SpeakerphoneOn = false;
            }
            catch
            {

            }
        }

        public async Task StopAsync()
        {
            StopTone();
            StopPlay();
            await StopListenAsync();
        }

        /// <summary>
        /// Stops the current recorder, then returns only after the capture loop has given back the
        /// semaphore.
        /// </summary>
        public async Task StopListenAsync()
        {
            lock (this)
            {
                try
                {
                    _audioRecord?.Stop();
                }
                catch
                {

                }
                try
                {
                    _audioRecord?.Release();
                }
                catch
                {

                }
                try
                {
                    _audioRecord?.Dispose();
                }
                catch
                {

                }
                _audioRecord = null;
            }

            // Taken and released at once; this only waits for a running recording to finish.
            await _audioRecordLock.WaitAsync();
            _audioRecordLock.Release();
        }

        /// <summary>
        /// Clearing the field ends the wait loop in PlayAsync, which compares _audioTrack with its
        /// own track.
        /// </summary>
        public void StopPlay()
        {
            try
            {
                _audioTrack?.Stop();
            }
            catch
            {

            }
            _audioTrack = null;
        }

        /// <summary>
        /// Clearing the field ends the generator loop in TonePlayAsync on its next check.
        /// </summary>
        public void StopTone()
        {
            try
            {
                _audioTrackTone?.Stop();
            }
            catch
            {

            }
            _audioTrackTone = null;
        }

        /// <summary>
        /// Plays the samples through a static track and returns once the play head reaches the end
        /// or playback is stopped or replaced. It returns without playing when no rate is set, the
        /// data is null or empty, the sample count is not above the GetMinBufferSize value, or
        /// there are fewer than 1024 samples.
        /// </summary>
        public async Task PlayAsync(short[] audioData)
        {
            if (Frequency.HasValue == false) return;
            if (audioData == null || audioData.Length == 0) return;

            var bufferlength = AudioTrack.GetMinBufferSize(Frequency.Value, StereoRecord ? ChannelOut.Stereo : ChannelOut.Mono, Android.Media.Encoding.Pcm16bit);
            if (bufferlength <= 0)
            {
                throw new ArgumentException(string.Format("The sample rate {0} is not supported on this device, this should never happen as the audiomanager has been initialised", Frequency.Value));
            }
            if (audioData.Length <= bufferlength) return;
            if (audioData.Length < (1024)) return;

            // Any earlier playback is stopped, and its loop ends because the field no longer
            // points to its track.
            StopPlay();
            AudioTrack audioTrack;
            if (Build.VERSION.SdkInt > BuildVersionCodes.Lollipop)
            {
                var attribute = new AudioAttributes.Builder()
                    .SetUsage(AudioUsageKind.Media)
                    .SetContentType(AudioContentType.Speech)
                    .SetLegacyStreamType(Stream.Music)
                    .Build();

                audioTrack = new AudioTrack(attribute,
                                   new AudioFormat.Builder()
                                        .SetEncoding(Android.Media.Encoding.Pcm16bit)
                                        .SetChannelMask(StereoRecord ? ChannelOut.Stereo : ChannelOut.Mono)
                                        .SetSampleRate(Frequency.Value)
                                        .Build(),
                                    audioData.Length * 2,
                                    AudioTrackMode.Static,
                                    0);
            }
            else
            {
                audioTrack = new AudioTrack(
                           Stream.Music,
                           Frequency.Value,
                           StereoRecord ? ChannelOut.Stereo : ChannelOut.Mono,
                           Android.Media.Encoding.Pcm16bit,
                           audioData.Length * 2,
                           AudioTrackMode.Static);
            }
            _audioTrack = audioTrack;

            // In static mode the whole clip is written before Play is called.
            await audioTrack.WriteAsync(
                audioData,
                0,
                audioData.Length);

            audioTrack.Play();


            // Stereo data holds two samples per frame: 8000 samples give 4000 frames, and the loop
            // waits until the head reaches frame 3999.
            var tracksize = StereoRecord ? audioData.Length / 2 : audioData.Length;
            var playcount = tracksize - 1;
            // Polls every 10 ms and also ends when StopPlay or a newer PlayAsync replaces
            // _audioTrack.
            while (audioTrack.PlayState == PlayState.Playing && audioTrack.PlaybackHeadPosition < playcount && (_audioTrack == audioTrack))
            {
                await Task.Delay(10);
            }
            try
            {
                audioTrack?.Release();
            }
            catch
            {

            }
            try
            {
                audioTrack?.Dispose();
            }
            catch
            {

            }
            _audioTrack = null;
        }

        /// <summary>
        /// Throws ApplicationException when no rate is set. It stops all audio and takes the
        /// semaphore, then creates and starts a recorder with a 65536-byte buffer. A background
        /// loop copies samples into audioBuffer until it is full or the recording is stopped. With
        /// wait set, it returns only after that loop ends.
        /// </summary>
        public async Task ListenAsync(AudioBuffer audioBuffer, bool wait)
        {
            if (Frequency.HasValue == false) throw new System.ApplicationException("The AudioManager has not been initialised");

            // StopAsync waits until any earlier recording gives back the semaphore, so the next
            // line gets it without waiting on a live recording.
            await StopAsync();

            await _audioRecordLock.WaitAsync();
            AudioRecord audioRecord;
            Android.Media.Audiofx.NoiseSuppressor noiseCancelation = null;
            Android.Media.Audiofx.AutomaticGainControl control = null;
            try
            {
                audioRecord = new AudioRecord(
                                _audioSource,
                                Frequency.Value,
                                StereoRecord ? ChannelIn.Stereo : ChannelIn.Mono,
                                Android.Media.Encoding.Pcm16bit,
                                65536);

                try
                {
                    // A noise suppressor that cannot be created is tracked as an error, and
                    // recording goes on without it.
                    if (HardwareNoiseCancellation)
                    {
                        noiseCancelation = Android.Media.Audiofx.NoiseSuppressor.Create(audioRecord.AudioSessionId);
                        noiseCancelation.SetEnabled(true);
                    }
                }
                catch (Exception ex)
                {
                    AnalyticsService.TrackErrorInternal(ex);
                }
                try
                {
                    // Automatic gain control is switched off when the device has it enabled.
                    if (Android.Media.Audiofx.AutomaticGainControl.IsAvailable)
                    {
                        control = Android.Media.Audiofx.AutomaticGainControl.Create(audioRecord.AudioSessionId);
                        if (control.Enabled) control.SetEnabled(false);
                    }
                }
                catch
                {

                }

                // Published under the lock so Close and StopListenAsync can stop this recorder.
                lock (this)
                {
                    _audioRecord = audioRecord;
                    audioRecord.Stop();
                    audioRecord.StartRecording();
                }
            }
            catch
            {
                // Nothing records, so the lock is not kept for a recording.
                _audioRecordLock.Release();
                throw;
            }

            //capture data until asked to stop
            var recordTask = Task.Factory.StartNew(async () =>
            {
                var buffer = new short[512];
                var pinnedarray = GCHandle.Alloc(buffer);
                try
                {
                    // Runs while this recorder is still the current one and still recording;
                    // StopListenAsync, Close or a newer ListenAsync ends it.
                    while (_audioRecord == audioRecord && audioRecord.RecordingState == RecordState.Recording)
                    {
                        // Reads up to 512 samples per call; the timestamp is updated on every
                        // read, including the one that finds the buffer full.
                        var count = await audioRecord.ReadAsync(buffer, 0, 512);
                        audioBuffer.LastTimeStamp = DateTime.UtcNow;
                        // A full buffer ends the recording, and the samples from this last read
                        // are not copied.
                        if (audioBuffer.IsFull()) break;//if full stop recording

                        if (count > 0)
                        {
                            // Samples land at the buffer's current Offset, and Increment advances
                            // it by the number just read.
                            System.Array.Copy(buffer, 0, audioBuffer.Buffer, audioBuffer.Offset, count);
                            audioBuffer.Increment(count);
                        }

                        await System.Threading.Tasks.Task.Yield();
                    }

                    noiseCancelation?.Dispose();
                    control?.Dispose();
                }
                catch (Exception ex)
                {
                    AnalyticsService.TrackErrorInternal(ex);
                }
                finally
                {
                    // Under the lock, the recorder is stopped and freed, the semaphore is released
                    // for waiters, and the field is cleared.
                    lock (this)
                    {
                        try
                        {
                            audioRecord?.Stop();
                        }
                        catch
                        {

                        }
                        try
                        {
                            audioRecord?.Release();
                        }
                        catch
                        {

                        }
                        try
                        {
                            audioRecord?.Dispose();
                        }
                        catch
                        {

                        }
                        _audioRecordLock.Release();
                        _audioRecord = null;
                    }
                    pinnedarray.Free();
                }
            });


            //wait until done
            if(wait)
            {
                await _audioRecordLock.WaitAsync();
                _audioRecordLock.Release();
            }
        }

        /// <summary>
        /// Starts a streaming mono track at Frequency and fills it from a background loop in
        /// 4096-sample chunks. The loop runs until StopTone or a newer tone replaces the track.
        /// </summary>
        public async Task TonePlayAsync(Single freq)
        {
            if (!Frequency.HasValue) return;
            StopTone();


            var bufferSize = 4096;
            var offset = 0;

            AudioTrack audioTrack;
            if (Build.VERSION.SdkInt > BuildVersionCodes.Lollipop)
            {
                audioTrack = new AudioTrack(
                    new AudioAttributes.Builder()
                        .SetUsage(AudioUsageKind.Media)
                        .SetContentType(AudioContentType.Speech)
                        .SetLegacyStreamType(Stream.Music)
                        .Build(),
                    new AudioFormat.Builder()
                        .SetEncoding(Android.Media.Encoding.Pcm16bit)
                        .SetChannelMask(ChannelOut.Mono)
                        .SetSampleRate(Frequency.Value)
                        .Build(),
                    bufferSize * 2,
                    AudioTrackMode.Stream,
                    0);
            }
            else
            {
                audioTrack = new AudioTrack(
                    Stream.Music,
                                       Frequency.Value,
                                       ChannelOut.Mono,
                                       Android.Media.Encoding.Pcm16bit,
                                       bufferSize * 2,
                                       AudioTrackMode.Stream);
            }

            audioTrack.Play();

            _audioTrackTone = audioTrack;
            // Awaiting StartNew only waits until the loop's first await, so this method returns
            // while the tone keeps playing.
            await Task.Factory.StartNew(async () =>
            {
                var buffer = new short[bufferSize];
                // Stops after the current chunk when the track stops playing or _audioTrackTone no
                // longer points to it.
                while (audioTrack.PlayState == PlayState.Playing && _audioTrackTone == audioTrack)
                {
                    for (int n = 0; n < bufferSize; n++)
                    {
                        // Fundamental at amplitude 13106.4, plus a constant push of 6553.2 in the
                        // sample's sign direction, plus the 2nd, 3rd and 4th harmonics at 6553.2,
                        // 4914.9 and 1638.3. Together the peaks add up to 32766.0, just inside the
                        // 16-bit range.
                        buffer[n] = (short)(13106.4 * Math.Sin((2 * Math.PI * (offset + n)) * ((double)freq / Frequency.Value)));
                        buffer[n] += (short)(buffer[n] > 0 ? 6553.2 : -6553.2);
                        buffer[n] += (short)(6553.2 * Math.Sin((2 * Math.PI * (offset + n)) * ((double)(freq * 2f) / Frequency.Value)));
                        buffer[n] += (short)(4914.9 * Math.Sin((2 * Math.PI * (offset + n)) * ((double)(freq * 3f) / Frequency.Value)));
                        buffer[n] += (short)(1638.3 * Math.Sin((2 * Math.PI * (offset + n)) * ((double)(freq * 4f) / Frequency.Value)));
                    }
                    // Keeps the phase continuous across chunks: the second chunk starts at sample
                    // 4096.
                    offset += bufferSize;

                    await audioTrack.WriteAsync(
                        buffer,
                        0,
                        bufferSize);
                }
                try
                {
                    audioTrack?.Release();
                }
                catch
                {

                }
                try
                {
                    audioTrack?.Dispose();
                }
                catch
                {

                }
            });

        }
    }
}
