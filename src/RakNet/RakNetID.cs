/*
 * Gives fixed numeric values to RakNet connection-event message identifiers.
 */
using RakNet;

namespace RakNet
{
	public enum RakNetID
	{
        /// <summary>
        /// The explicit values must match the identifiers used by the network library.
        /// </summary>
        ID_CONNECTION_ATTEMPT_FAILED = 17,
        ID_REMOTE_DISCONNECTION_NOTIFICATION = 31,
        ID_REMOTE_CONNECTION_LOST = 32,
        ID_REMOTE_NEW_INCOMING_CONNECTION = 33,

        ID_CONNECTION_REQUEST_ACCEPTED = 16,
        ID_NEW_INCOMING_CONNECTION = 19,
        ID_NO_FREE_INCOMING_CONNECTIONS = 20,

        ID_DISCONNECTION_NOTIFICATION = 21,
        ID_CONNECTION_LOST = 22
	}
}
