// Replacement for Netcode for GameObjects' NetworkAnimator: who drives the Animator (server by default, or the owner).
namespace Unity.Netcode.Components
{
    public class NetworkAnimator : NetworkBehaviour
    {
        protected virtual bool OnIsServerAuthoritative()
        {
            return true;
        }
    }
}
