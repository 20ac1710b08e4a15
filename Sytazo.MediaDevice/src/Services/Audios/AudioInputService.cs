/*
 * Lists audio capture devices through DirectShow and records from one of them through NAudio
 * WaveIn, turning the 16-bit mono stream into peak-level events. InitialAudioInput tears down any
 * previous recorder, matches the requested name against WaveIn product names and starts capture at
 * 44.1 kHz. The data callback gathers the highest and lowest samples across buffers and raises
 * AudioDataAvailable every 4410 samples. StopAudioInput stops and disposes the recorder. The
 * running min, max and sample count are instance state shared between callbacks and reset after
 * each event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NAudio.Wave;

using Sytazo.MediaDevice.Models;
using DirectShowLib;

namespace Sytazo.MediaDevice.Services.Audios
{
    public class AudioInputService : IAudioInputService
    {
        private WaveIn _waveIn;
        private float _lastPeak;
        private float _maxValue;
        private float _minValue;
        /// <summary>
        /// 4410 samples at 44100 Hz is a tenth of a second, so about ten events are raised per
        /// second.
        /// </summary>
        private const int SampleRateToNotification = 4410;
        private int _count;

        public IList<IDeviceInfo> GetDevicesInfo()
        {
            var devices= DsDevice.GetDevicesOfCat(FilterCategory.AudioInputDevice);
            IList<IDeviceInfo> audios = new List<IDeviceInfo>();

            foreach (DsDevice device in devices)
            {
                var info = new AudioInfo();

                info.Moniker = device.Mon;

                info.DeviceName = device.Name;
                info.DevicePath = device.DevicePath;
                audios.Add(info);
            }

            return audios;
        }

        public void StopAudioInput()
        {
            // Errors from stopping are ignored; the finally block still unhooks the handler and
            // disposes the recorder.
            try
            {
                if (_waveIn != null)
                {
                    _waveIn.StopRecording();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                if (_waveIn != null)
                {
                    _waveIn.DataAvailable -= _waveIn_DataAvailable;
                    _waveIn.Dispose();
                }
            }
        }

        public event EventHandler<AudioEventArgs> AudioDataAvailable;

        /// <summary>
        /// Returns false for an empty name, no WaveIn devices, no matching device or any exception.
        /// It returns true only once recording has started.
        /// </summary>
        public bool InitialAudioInput(string audioInputDeviceName)
        {
            var bRet = false;

            try
            {
                if (string.IsNullOrEmpty(audioInputDeviceName))
                {
                    return bRet;
                }

                // Tears down the previous recorder so only one instance delivers data to this
                // service.
                if (_waveIn != null)
                {
                    _waveIn.StopRecording();
                    _waveIn.DataAvailable -= _waveIn_DataAvailable;
                    _waveIn.Dispose();
                }

                _waveIn = new WaveIn();

                //step1. get recore device list
                var waveInDevices = WaveIn.DeviceCount;
                if (waveInDevices == 0)
                {
                    return bRet;
                }

                //step2. get matched device
                int i;
                for (i = 0; i<waveInDevices; i++)
                {
                    var data = WaveIn.GetCapabilities(i);
                    // Matches when the requested name contains the product name, so a longer
                    // DirectShow device name still finds its WaveIn counterpart; the first hit
                    // wins.
                    if (audioInputDeviceName.Contains(data.ProductName))
                    {//find
                        break;
                    }
                }
                if (i<waveInDevices)
                {
                    //init waveIn resourse
                    _waveIn.StopRecording();
                    _waveIn.DeviceNumber = i;
                    _waveIn.DataAvailable += _waveIn_DataAvailable;
                    // This constructor gives 16-bit PCM, which the sample decoding in the data
                    // callback assumes.
                    _waveIn.WaveFormat = new WaveFormat(44100, 1);

                    //start recording
                    _waveIn.StartRecording();

                    //return ok
                    bRet = true;
                }
            }
            catch (Exception)
            {

            }

            return bRet;
        }

        private void _waveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            for (int index = 0; index < e.BytesRecorded; index += 2)
            {
                // Each sample is little-endian 16-bit: bytes 0x00, 0x40 give 16384, which divided
                // by 32768 is 0.5, so samples lie in [-1, 1).
                float sample = (short)((e.Buffer[index + 1] << 8) | e.Buffer[index + 0]) / 32768f;
                _maxValue = Math.Max(_maxValue, sample);
                _minValue = Math.Min(_minValue, sample);

                _count++;
                if (_count >= SampleRateToNotification)
                {
                    // The larger of the highest sample and the size of the lowest, scaled by 100, so a
                    // max of 0.25 and a min of -0.5 report 50.
                    _lastPeak = Math.Max(_maxValue, Math.Abs(_minValue)) * 100;

                    Reset();

                    if (AudioDataAvailable != null)
                    {
                        var result = new AudioEventArgs();
                        result.LastPeak = _lastPeak;
                        AudioDataAvailable(this, result);
                    }
                }
            }
        }

        /// <summary>
        /// Because the extremes start at zero, max never drops below 0 and min never rises above 0
        /// between events.
        /// </summary>
        private void Reset()
        {
            _maxValue = 0;
            _minValue = 0;
            _count = 0;
        }
    }
}
