/*
 * Audio service contract: lists devices, starts recording from one by name, stops it, and raises
 * peak-level events.
 */
using System;
using Sytazo.MediaDevice.Services;
using Sytazo.MediaDevice.Models;

namespace Sytazo.MediaDevice.Services.Audios
{
    public interface IAudioInputService:IDeviceInputService
    {
        bool InitialAudioInput(string audioInputDeviceName);

        void StopAudioInput();

        event EventHandler<AudioEventArgs> AudioDataAvailable;
    }
}
