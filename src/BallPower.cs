/*
 * Pushes pins the ball's trigger touches and sizes that trigger to suit the equipped ball and game
 * mode. The contact list makes each pin receive force only once until reset empties it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BallPower : MonoBehaviour
{
    private List<GameObject> _contactList = new List<GameObject>();

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer != LayerMask.NameToLayer("Pin"))
        {
            return;
        }
        if(_contactList.Contains(other.gameObject))
        {
            return;
        }
        // Any newly touched pin also calls stopBall on the game's ball.
        Game.Instance._ball.stopBall();
        float forceValue = Ball.data[PlayerInfo.Instance.equipBall].force;
        // The explosion origin sits 2 units above the trigger and has a radius of 10.
        other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(forceValue, transform.position + new Vector3(0f,2f,0f), 10.0f);
        _contactList.Add(other.gameObject);
    }

    public void reset()
    {
        _contactList.Clear();
    }

    public void onChangeBall(int ballType)
    {
        // Bonus stages and PIN_100 mode take the ball type's bonusTriggerSize instead of its
        // triggerSize.
        if(GameManager.Instance.isBonusStage || GameManager.Instance.gameMode == GameManager.GameModeType.PIN_100)
        {
            GetComponent<SphereCollider>().radius = Ball.data[ballType].bonusTriggerSize;
        }
        else
        {
            GetComponent<SphereCollider>().radius = Ball.data[ballType].triggerSize;
        }     
    }
}
