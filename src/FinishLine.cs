/*
 * Calls Game.Instance.onFinishLine whenever a normal, ghost or multi ball leaves this trigger.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.layer == LayerMask.NameToLayer("Ball") || other.gameObject.layer == LayerMask.NameToLayer("GhostBall") || other.gameObject.layer == LayerMask.NameToLayer("MultiBall"))
        {
            Game.Instance.onFinishLine();
        }
    }
}
