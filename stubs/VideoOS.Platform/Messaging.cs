// Stand-in for the Smart Client SDK (VideoOS.Platform.Messaging), written from the add-in's calls:
// messages, their ids and the filters that receivers register with.
namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class Message
    {
        public Message(string messageId, object data = null)
        {
            MessageId = messageId;
            Data = data;
        }

        public string MessageId { get; private set; }

        public object Data { get; private set; }
    }

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; private set; }
    }

    public static class MessageId
    {
        public static class SmartClient
        {
            public const string ThemeChangedIndication = "SmartClient.ThemeChangedIndication";
        }

        public static class Control
        {
            /// <summary>
            /// Sent to a preset's FQID, it moves the preset's camera to that preset.
            /// </summary>
            public const string TriggerCommand = "Control.TriggerCommand";
        }
    }
}
