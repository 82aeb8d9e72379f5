// Stands in for Dissonance's Mirror integration: the player component that carries the voice player id.
using Mirror;

namespace Dissonance.Integrations.MirrorIgnorance
{
    public class MirrorIgnorancePlayer : NetworkBehaviour
    {
        public string PlayerId { get; set; } = string.Empty;

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            DissonanceComms comms = FindAnyObjectByType<DissonanceComms>();
            if (comms)
                PlayerId = comms.LocalPlayerName;
            else
                UnityEngine.Debug.LogError("[Dissonance] no DissonanceComms in the scene");
        }
    }
}
