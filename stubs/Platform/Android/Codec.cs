// Stand-in for Android's MediaCodec and MediaMuxer (Android.Media) and java.nio.ByteBuffer: a
// pass-through codec whose output, as an encoder's, trails its input by a poll, and a muxer that writes the samples it is given into the target file, so
// an exported recording can be checked.
using System;
using System.Collections.Generic;
using System.IO;

namespace Java.Nio
{
    public class ByteBuffer
    {
        private readonly byte[] _data;
        private int _position;
        private int _limit;

        public ByteBuffer(int capacity)
        {
            _data = new byte[capacity];
            _limit = capacity;
        }

        internal byte[] Array => _data;

        public ByteBuffer Clear()
        {
            _position = 0;
            _limit = _data.Length;
            return this;
        }

        public int Limit() => _limit;

        public ByteBuffer Limit(int limit)
        {
            _limit = limit;
            return this;
        }

        public int Position() => _position;

        public ByteBuffer Position(int position)
        {
            _position = position;
            return this;
        }

        public ByteBuffer Put(byte[] source, int offset, int length)
        {
            // There is no check against the limit. Java's ByteBuffer throws
            // BufferOverflowException when length exceeds the remaining space, but this only fails
            // past the array's capacity.
            System.Array.Copy(source, offset, _data, _position, length);
            _position += length;
            return this;
        }
    }
}

namespace Android.Media
{
    public enum MediaCodecProfileType { Aacobjecthe = 5 }
    [Flags] public enum MediaCodecConfigFlags { None = 0, Encode = 1 }
    [Flags] public enum MediaCodecBufferFlags { None = 0, EndOfStream = 4 }
    public enum MediaCodecInfoState { TryAgainLater = -1, OutputFormatChanged = -2 }
    public enum MuxerOutputType { Mpeg4 = 0 }

    public class MediaFormat
    {
        public const string KeyMime = "mime";
        public const string KeyChannelCount = "channel-count";
        public const string KeySampleRate = "sample-rate";
        public const string KeyBitRate = "bitrate";
        public const string KeyAacProfile = "aac-profile";

        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void SetString(string key, string value) => _values[key] = value;

        public void SetInteger(string key, int value) => _values[key] = value;
    }

    public class MediaCodec : IDisposable
    {
        private const int BufferSize = 8192;
        private readonly Java.Nio.ByteBuffer _input = new Java.Nio.ByteBuffer(BufferSize);
        private readonly Queue<(int Index, Java.Nio.ByteBuffer Data, int Size, long Time, MediaCodecBufferFlags Flags)> _output = new Queue<(int, Java.Nio.ByteBuffer, int, long, MediaCodecBufferFlags)>();
        private readonly Queue<(int Index, Java.Nio.ByteBuffer Data, int Size, long Time, MediaCodecBufferFlags Flags)> _encoding = new Queue<(int, Java.Nio.ByteBuffer, int, long, MediaCodecBufferFlags)>();
        private readonly Dictionary<int, Java.Nio.ByteBuffer> _outputBuffers = new Dictionary<int, Java.Nio.ByteBuffer>();
        private bool _inputBusy;
        private bool _formatAnnounced;
        private int _nextOutput;

        public class BufferInfo
        {
            public int Offset { get; set; }
            public int Size { get; set; }
            public long PresentationTimeUs { get; set; }
            public MediaCodecBufferFlags Flags { get; set; }
        }

        /// <summary>
        /// The MIME type is ignored, and every call gives the same pass-through codec.
        /// </summary>
        public static MediaCodec CreateEncoderByType(string mime) => new MediaCodec();

        public MediaFormat OutputFormat { get; private set; }

        public void Configure(MediaFormat format, object surface, object crypto, MediaCodecConfigFlags flags) => OutputFormat = format;

        public void Start()
        {
        }

        public int DequeueInputBuffer(long timeoutUs) => _inputBusy ? -1 : 0;

        public Java.Nio.ByteBuffer GetInputBuffer(int index) => _input;

        public Java.Nio.ByteBuffer[] GetInputBuffers() => new[] { _input };

        /// <summary>
        /// The bytes come back unencoded, so output samples are the raw input, not AAC frames as a
        /// real encoder would give.
        /// </summary>
        public void QueueInputBuffer(int index, int offset, int size, long presentationTimeUs, MediaCodecBufferFlags flags)
        {
            // Pass-through: the input becomes an output buffer unchanged, once it is encoded.
            var copy = new Java.Nio.ByteBuffer(size);
            copy.Put(_input.Array, offset, size);
            var id = _nextOutput++;
            _outputBuffers[id] = copy;
            _encoding.Enqueue((id, copy, size, presentationTimeUs, flags));
        }

        public int DequeueOutputBuffer(BufferInfo info, long timeoutUs)
        {
            if (!_formatAnnounced)
            {
                _formatAnnounced = true;
                return (int)MediaCodecInfoState.OutputFormatChanged;
            }
            // The timeout is ignored, and output lags by one poll: after sample A is queued, the
            // first-ever poll gives OutputFormatChanged, the next TryAgainLater, and the one after
            // that A.
            if (_output.Count == 0)
            {
                // Encoding takes a while: what was queued before this poll comes out on the next.
                while (_encoding.Count > 0)
                {
                    _output.Enqueue(_encoding.Dequeue());
                }
                _inputBusy = false;
                return (int)MediaCodecInfoState.TryAgainLater;
            }
            var next = _output.Dequeue();
            info.Offset = 0;
            info.Size = next.Size;
            info.PresentationTimeUs = next.Time;
            info.Flags = next.Flags;
            return next.Index;
        }

        public Java.Nio.ByteBuffer GetOutputBuffer(int index) => _outputBuffers[index];

        public Java.Nio.ByteBuffer[] GetOutputBuffers()
        {
            var buffers = new Java.Nio.ByteBuffer[_nextOutput];
            foreach (var pair in _outputBuffers)
            {
                buffers[pair.Key] = pair.Value;
            }
            return buffers;
        }

        public void ReleaseOutputBuffer(int index, bool render) => _outputBuffers.Remove(index);

        public void Stop()
        {
        }

        public void Release()
        {
        }

        public void Dispose()
        {
        }
    }

    public class MediaMuxer : IDisposable
    {
        private FileStream _file;
        private int _tracks;
        private bool _started;

        public MediaMuxer(string path, MuxerOutputType format)
        {
            _file = File.Create(path);
        }

        public int AddTrack(MediaFormat format) => _tracks++;

        public void Start() => _started = true;

        public void WriteSampleData(int trackIndex, Java.Nio.ByteBuffer data, MediaCodec.BufferInfo info)
        {
            if (!_started || trackIndex >= _tracks)
            {
                throw new InvalidOperationException("The muxer has not started this track");
            }
            // This writes the bytes between the buffer's position and limit and ignores info.
            // Android's MediaMuxer reads the sample at info.Offset for info.Size bytes and writes
            // an MPEG-4 container, not raw bytes.
            _file.Write(data.Array, data.Position(), data.Limit() - data.Position());
        }

        public void Stop() => _file?.Flush();

        public void Release()
        {
            _file?.Dispose();
            _file = null;
        }

        public void Dispose() => Release();
    }
}
