/*
 * Runs a delayed air strike. Activate reads the strike area, damage and delay from the pickup,
 * then fixes the strike point at the character's current position. If there is a delay, it starts
 * the perk timer and places a countdown marker at that point. DoUpdate refreshes the marker text
 * each frame while time remains. When the base timer expires it calls RemovePerk, which shrinks
 * the marker, plays the strike effect and damages every enemy found in a box around the stored
 * point.
 */
using UnityEngine;
using Extensions;

public class AirStrikePerkBehaviour : PerkBehaviour
{

    #region Private Variables

    /// <summary>
    /// Countdown marker parts; they exist only after ShowTimer has run.
    /// </summary>
    private GameObject timerGameObject;
    private Transform timerTransform;
    private UILabel timerUILabel;

    private PlayerCharacterController playerCharacterController;

    #endregion

    #region Parameters
    protected float damageAreaWidth = 1f;

    protected float damageAreaHeight = 1f;

    protected int damage = 1;

    protected PlayerCharacterController PlayerCharacterController
    {
        get
        {
            // Looks up the component once and reuses it while the cached reference is still alive.
            playerCharacterController = playerCharacterController ? playerCharacterController : GetComponent<PlayerCharacterController>();
            return playerCharacterController;
        }
    }

    /// <summary>
    /// The strike point, fixed at activation, so later movement by the character does not shift the
    /// strike.
    /// </summary>
    protected Vector3 startPosition = Vector3.zero;
    #endregion

    #region Callbacks
    protected override void DoUpdate()
    {
        base.DoUpdate();
        // The marker exists only when a delay created perkTimer, so this check also stops
        // UpdateTimer from touching a missing marker.
        if (perkTimer != null && perkTimer.GetLeftSecond()>0)
        {
            UpdateTimer();
        }
    }
    private void UpdateTimer()
    {
        // Each frame the marker is pinned back to the strike point and its label shows the
        // remaining seconds as day, hour and minute text.
        timerTransform.position = startPosition;
        timerUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(perkTimer.GetLeftSecond(),
            GameStrings.GetLocalizedString(GameStrings.TimeDays),
            GameStrings.GetLocalizedString(GameStrings.TimeHour),
            GameStrings.GetLocalizedString(GameStrings.TimeMinutes),
            string.Empty));
    }

    private void ShowTimer()
    {
        // The marker is unparented so it stays at the strike point instead of following the
        // character.
        timerGameObject = Instantiate(PlayerCharacterController.PerkAirStrikeTimerPointerPrefab);
        timerTransform = timerGameObject.transform;
        timerTransform.parent = null;
        timerTransform.position = startPosition;
        timerUILabel = timerGameObject.GetComponentInChildren<UILabel>();
        UpdateTimer();
    }

    public override void Activate(PerkPickupableObjectController ctrl)
    {
        base.Activate(ctrl);
        AirStrikePerkPickupableObjectController ctrlr = (AirStrikePerkPickupableObjectController)ctrl;
        damageAreaHeight = ctrlr.DamageAreaHeight;
        damageAreaWidth = ctrlr.DamageAreaWidth;
        damage = ctrlr.Damage;
        startPosition = transform.position;
        if (ctrlr.TimeToActivate > 0)
        {
            perkTimer = new Timer(ctrlr.TimeToActivate);
            ShowTimer();
        }
        Debug.Log("AirStrike perk activate");
    }

    protected override void RemovePerk()
    {
        // Shrinks the marker to zero over 0.5 s, then removes it; onFinished is cleared so no
        // earlier handler runs.
        // This needs the marker from ShowTimer.
        var timerTween = TweenScale.Begin(timerGameObject, 0.5f);
        timerTween.delay = 0;
        timerTween.from = timerTween.value;
        timerTween.to = Vector3.zero;
        timerTween.method = UITweener.Method.EaseIn;
        timerTween.style = UITweener.Style.Once;
        timerTween.onFinished = null;
        Destroy(timerGameObject, 0.5f);

        GameObject AirStrike = Instantiate(PlayerCharacterController.PerkAirStrikeParticleSystem.gameObject);
        Transform AirStrikeParticleSystemTransform = AirStrike.transform;
        AirStrikeParticleSystemTransform.parent = null;
        AirStrikeParticleSystemTransform.position = startPosition + Vector3.up * 2f;
        // Gives the effect a random yaw. When width is at least height, Mathf.Sign returns 1 or
        // -1, so the yaw becomes 180 or 0. Otherwise the yaw is 90 or -90.
        AirStrikeParticleSystemTransform.eulerAngles = new Vector3(AirStrikeParticleSystemTransform.eulerAngles.x,  damageAreaWidth>= damageAreaHeight? 90f * (1+Mathf.Sign(Random.Range(-1f,1f))): 90f * Mathf.Sign(Random.Range(-1f, 1f)), AirStrikeParticleSystemTransform.eulerAngles.z);
        ParticleSystem AirStrikeParticleSystem = AirStrike.GetComponent<ParticleSystem>();
        AirStrikeParticleSystem.Play();

        // OverlapBox treats the vector as half extents, so a width of 3 covers 6 units along x
        // around the strike point.
        Collider[] hittedColliders = Physics.OverlapBox(startPosition,new Vector3(damageAreaWidth,1,damageAreaHeight));
        foreach (Collider pCollider in hittedColliders)
        {
            GameEntity ge = BaseGameLogic.GetGameEntity(pCollider);
            // Only enemy characters take damage; every other entity in the box is ignored.
            if (ge != null && ge is EnemyCharacterController)
            {
                ge.TakeDamage(damage);
            }
        }
        Destroy(this);
        Debug.Log("AirStrike perk DEactivate");
        base.RemovePerk();
    }

    private void OnDrawGizmos()
    {
        // Shows the configured area at the strike point in the editor scene view.
        Gizmos.color = Color.blue;
        Gizmos.DrawCube(startPosition,new Vector3(damageAreaWidth,1,damageAreaHeight));
    }

    #endregion
}
