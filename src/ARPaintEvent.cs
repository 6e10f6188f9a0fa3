/*
 * Holds the string keys for microphone voice recording, playback, on/off and availability
 * messages, target tracking gained or lost, and the VOD clear and reset events.
 */
using UnityEngine;

public static class ARPaintEvent
{
    /// <summary>
    /// Each value repeats its constant's name exactly, so the key text and the identifier always
    /// match.
    /// </summary>
    public const string MIC_VOC_REC_EBGIN = "MIC_VOC_REC_EBGIN";
    public const string MIC_VOC_REC_END = "MIC_VOC_REC_END";
    public const string MIC_VOC_PLAY_EBGIN = "MIC_VOC_PLAY_EBGIN";
    public const string MIC_VOC_PLAY_END = "MIC_VOC_PLAY_END";

    public const string MIC_VOC_IS_ON = "MIC_VOC_IS_ON";
    public const string MIC_VOC_IS_OFF = "MIC_VOC_IS_OFF";

    public const string MIC_VOC_DISABLE = "MIC_VOC_DISABLE";
    public const string MIC_VOC_ENABLE = "MIC_VOC_ENABLE";
    public const string MIC_VOC_CAN = "MIC_VOC_CAN";


    public const string TRACK_NEW = "TRACK_NEW";
    public const string TRACK_LOST = "TRACK_LOST";
    public const string VOD_CLEAR = "VOD_CLEAR";
    public const string VOD_RESET = "VOD_RESET";


}
