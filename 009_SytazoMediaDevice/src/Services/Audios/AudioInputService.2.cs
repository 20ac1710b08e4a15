using System;
using System.Collections.Generic;
using Sytazo.MediaDevice.Models;
using NAudio.Wave;
using DirectShowLib;
namespace Sytazo.MediaDevice.Services.Audios
{
    /// <summary>
    /// 音频输入服务
    /// </summary>
    public class AudioInputService : IAudioInputService
    {
        /// <summary>
        /// 4410 samples per peak report. At 44100 Hz mono this comes to about ten reports a second.
        /// </summary>
        private const int SampleRateToNotification = 44100 / 10;
        /// <summary>
        /// Returns one entry per DirectShow audio input device, in enumeration order. The list is
        /// empty when none are attached.
        /// </summary>
        public IList<IDeviceInfo> GetDevicesInfo()
        {
            DsDevice[] inputDevices = DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            IList<IDeviceInfo> result = new List<IDeviceInfo>();
            foreach (DsDevice inputDevice in inputDevices)
            {
                var audioInfo = new AudioInfo()
                {
                    Moniker = inputDevice.Mon,
                    DeviceName = inputDevice.Name,
                    DevicePath = inputDevice.DevicePath
                };
                result.Add(audioInfo);
            }
            return result;
        }
        /// <summary>
        /// 对应的 事件处理
        /// </summary>
        public event EventHandler<AudioEventArgs> AudioDataAvailable;
        /// <summary>
        /// 初始化音频输入
        /// </summary>
        /// <param name="audioInputDeviceName">音频设备名称</param>
        /// <returns></returns>
        public bool InitialAudioInput(string audioInputDeviceName)
        {
            bool isSuccess = false;
            try
            {
                if (string.IsNullOrEmpty(audioInputDeviceName))
                {
                    return isSuccess;
                }
                // Stops and unhooks the previous recorder first, so that only one recording feeds
                // AudioDataAvailable at a time.
                if (_waveIn != null)
                {
                    _waveIn.StopRecording();
                    _waveIn.DataAvailable -= _waveIn_DataAvailable;
                    _waveIn.Dispose();
                }
                _waveIn = new WaveIn();
                int waveInDevices = WaveIn.DeviceCount;
                // With no waveIn devices the new WaveIn stays unstarted and false is returned.
                if (waveInDevices == 0)
                {
                    return isSuccess;
                }
                int deviceNumber = 0;
                // The caller's name comes from DirectShow, while the match is against the waveIn
                // product name. A substring test lets the longer name match, and the first device
                // that matches wins.
                for (; deviceNumber < waveInDevices; deviceNumber++)
                {
                    var deviceInfo = WaveIn.GetCapabilities(deviceNumber);
                    //已经匹配上音频设备
                    if (audioInputDeviceName.Contains(deviceInfo.ProductName))
                    {
                        break;
                    }
                }
                // deviceNumber equal to waveInDevices means nothing matched. The result is then
                // false and no recording starts.
                if (deviceNumber < waveInDevices)
                {
                    _waveIn.StopRecording();
                    _waveIn.DeviceNumber = deviceNumber;
                    _waveIn.DataAvailable += _waveIn_DataAvailable;
                    // 44100 Hz, mono, 16-bit. The parser in _waveIn_DataAvailable and
                    // SampleRateToNotification both depend on this format.
                    _waveIn.WaveFormat = new WaveFormat(44100, 1);
                    _waveIn.StartRecording();
                    isSuccess = true;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            return isSuccess;
        }
        private WaveIn _waveIn;
        private float _lastPeak;
        private float _maxValue;
        private float _minValue;
        private int _count;
        private void _waveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            for (var index = 0; index < e.BytesRecorded; index += 2)
            {
                // Little-endian 16-bit sample. The low byte comes first, and the cast to short
                // restores the sign.
                var sample = (short)((e.Buffer[index + 1] << 8) | e.Buffer[index + 0]);
                float sample32 = sample / 32768f;
                _maxValue = Math.Max(_maxValue, sample32);
                _minValue = Math.Min(_minValue, sample32);
                _count++;
                if (_count >= SampleRateToNotification)
                {
                    // Peak as a percentage, 0 to 100. For example, a max of 0.25 and a min of -0.5
                    // give 50. -32768 maps to -1.0, so it gives exactly 100.
                    _lastPeak = Math.Max(_maxValue, Math.Abs(_minValue)) * 100;
                    // Resets before raising the event, so the next window starts fresh even if a
                    // handler throws.
                    Reset();
                    AudioDataAvailable?.Invoke(this, new AudioEventArgs()
                    {
                        LastPeak = _lastPeak
                    });
                }
            }
        }
        private void Reset()
        {
            this._maxValue = 0;
            this._minValue = 0;
            this._count = 0;
        }
    }
}
