/*
 * Names the send priorities and reliability modes used with RakNet messaging.
 */
using RakNet;

namespace RakNet
{
	public enum RakNetEnums
	{
		IMMEDIATE_PRIORITY,
 		RELIABLE_ORDERED,
		UNRELIABLE,
		UNRELIABLE_SEQUENCED,
		HIGH_PRIORITY,
		MEDIUM_PRIORITY,
		LOW_PRIORITY,
	}
}
