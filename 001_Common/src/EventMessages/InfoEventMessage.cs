/*
 * Message carrying one information entry: its time, level, a path, the text and an info type, all
 * settable after construction.
 */
using System;

namespace Common.EventMessages
{
    public class InfoEventMessage
    {
        public DateTime Time { get; set; }
        public InfoLevelEnum Level { get; set; }
        public string Path { get; set; }
        public string Message { get; set; }
        public InfoTypeEnum InfoType { get; set; }

        public InfoEventMessage(DateTime time, InfoLevelEnum level, string path, string message, InfoTypeEnum infoType)
        {
            Time = time;
            Level = level;
            Path = path;
            Message = message;
            InfoType = infoType;
        }

        /// <summary>
        /// Callers that give no type get InfoTypeEnum.INFO through the full constructor.
        /// </summary>
        public InfoEventMessage(DateTime time, InfoLevelEnum level, string path, string message)
            : this(time, level, path, message, InfoTypeEnum.INFO)
        {
        }
    }
}
