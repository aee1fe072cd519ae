/*
 * Extends IGameSparksWebSocket with trigger methods for close, open, error and message, plus a
 * SocketId.
 */
using GameSparks.Core;

namespace GameSparks.Platforms {

    public interface IControlledWebSocket : IGameSparksWebSocket {

        void TriggerOnClose();

        void TriggerOnOpen();

        void TriggerOnError(string message);

        void TriggerOnMessage(string message);

        int SocketId { get; }
    }
}
