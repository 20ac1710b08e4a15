using System;
using Sytazo.MediaDevice.Models;
namespace Sytazo.MediaDevice.Services.Audios
{
    /// <summary>
    /// 音频
    /// </summary>
    public interface IAudioInputService : IDeviceInputService
    {
        /// <summary>
        /// 初始化 音频输入
        /// </summary>
        /// <param name="audioInputDeviceName"></param>
        /// <returns></returns>
        bool InitialAudioInput(string audioInputDeviceName);
        /// <summary>
        /// 音频数据可用
        /// </summary>
        event EventHandler<AudioEventArgs> AudioDataAvailable;
    }
}
