// Push messages arrive through GCMManager in this build; the namespace InitScene names stays.
namespace Firebase.Messaging
{
}
