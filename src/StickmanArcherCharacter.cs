using UnityEngine;
using UnityEngine.Events;

// A stickman's body: health, shield and death, fed by the CharacterDamageReceivers below it.
public class StickmanArcherCharacter : MonoBehaviour
{
    public StickmanArcherController archer;
    public float health = 100;
    public bool lastHitHeadshot;
    public int weaponID;
    public UnityEvent onDie = new UnityEvent();
    public bool dieforCoin, forceUseVideoReward, lowHealthAlert, immortal;
    private float shieldTime;

    void Awake() {
        if (archer == null)
            archer = GetComponentInChildren<StickmanArcherController>(true);
        foreach (CharacterDamageReceiver receiver in GetComponentsInChildren<CharacterDamageReceiver>(true))
            receiver.onBeHit.AddListener(beHit);
    }

    void Update() {
        shieldTime -= Time.deltaTime;
    }

    // Shielded for that many seconds of game time; off removes the shield.
    public void addShield(bool on, float seconds) {
        shieldTime = on ? seconds : 0;
    }

    void beHit(float damage, ArrowController arrow) {
        if (shieldTime > 0 || !archer.alive)
            return;
        health -= damage;
        if (health <= 0) {
            archer.alive = false;
            onDie.Invoke();
        }
    }
}
