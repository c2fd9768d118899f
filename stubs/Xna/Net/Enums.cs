// Stand-in for XNA 3.1: the enumerations of the network API (only the members the game uses).
namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        RemovedByHost,
        Disconnected
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull
    }

    public enum SendDataOptions
    {
        Reliable = 1,
        ReliableInOrder = 3
    }
}
