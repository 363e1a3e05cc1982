/*
 * Takes hits on the player. Stun first checks god mode, invincibility, the short global cooldown
 * and death, then spends stun prevention. A first hit starts a stun timer; a hit while that timer
 * runs calls Kill, but only while recordDistanceTraveled is set. LateUpdate counts the timer down,
 * drives the stun animation and vignette from it, and on recovery awards an achievement for the
 * stun's cause. Kill puts the player, camera and sounds into the death state.
 */
using UnityEngine;
using System.Collections;

public class PlayerDamage : MonoBehaviour, IDammagable
{
    /// <summary>
    /// Starting each event with an empty handler lets it be invoked with no subscribers.
    /// </summary>
    public static event System.Action AchievementPlayerDamaged = () => { };
    public static event System.Action AchievementPlayerDied = () => { };

    public GusPlayerController player;

    private bool isStunned = false;
    /// <summary>
    /// While above zero, Stun and Kill ignore hits; DoGlobalCooldown runs it down.
    /// </summary>
    private float globalCooldown = 0;
    private float globalCooldownDuration = 0.15f;

    /// <summary>
    /// Each point absorbs one hit entirely.
    /// </summary>
    public int stunPreventionCount = 0;

    public float stunDuration = 0;
    public float stunAnimationTime = 0;
    public float stunDurationModifier = 0;

    public GusSounds gusSounds;

    public StunnedVignette effect_stun;
    public GameCamera game_camera;

    private TransientGameVars tVars;
    private PersistentGameVars pVars;
    private DamageTypes stunnedBy;

    void Start()
    {
        tVars = ResourceLoader.Instance.TransientData;
        pVars = ResourceLoader.Instance.CachedGameplayVars;

        UpdateStunDuration();

        effect_stun = Instantiate(DynamicLevelPrefabs.Instance.hudEffect_Stunned) as StunnedVignette;

        // Starting the cooldown here ignores hits for a moment after spawning.
        StartGlobalCooldown();
    }

    public void UpdateStunDuration()
    {
        stunDuration = ResourceLoader.Instance.CachedGameplayModifiers.stunDuration;
        
        stunDurationModifier = SpawnRateData.FindItemEffect(GameItemType.CANTEEN);
        // A canteen effect of 0.1 or less counts as 1, leaving the duration unchanged. For
        // example, a base of 2 with an effect of 1.5 gives 3.
        stunDurationModifier = stunDurationModifier <= 0.1f ? 1.0f : stunDurationModifier;
        stunDuration *= stunDurationModifier;
    }

    public void StartGlobalCooldown()
    {
        // Only a cooldown that is not already running is restarted, so repeated hits cannot extend
        // it; stopping by name keeps a single coroutine alive.
        if (globalCooldown == 0)
        {
            StopCoroutine("DoGlobalCooldown");
            StartCoroutine("DoGlobalCooldown");
        }
    }

    public IEnumerator DoGlobalCooldown()
    {
        globalCooldown = globalCooldownDuration;

        // Starting at 0.15 and stopping below 0.05, the cooldown lasts about 0.1 seconds of frames
        // before it snaps to zero.
        while (globalCooldown > 0.05f)
        {
            globalCooldown -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        globalCooldown = 0;
    }

    private bool HasStunPrevention()
    {
        if (stunPreventionCount > 0)
        {
            stunPreventionCount--;

            // When the last point is used while a helmet mutator is active, the helmet is
            // detached, but that hit is still absorbed.
            if (stunPreventionCount == 0 && MutatorPowerupSpawner.Instance.activeMutator != null && MutatorPowerupSpawner.Instance.activeMutator is MutatorHelmet)
            {
                MutatorPowerupSpawner.Instance.activeMutator.Detach();
            }
            return true;
        }
        return false;
    }

    private bool ShouldKill()
    {
        // An exact zero means no stun is running, because LateUpdate clamps the finished timer
        // back to 0. The first hit then starts the stun and the cooldown instead of killing.
        if (stunAnimationTime == 0)
        {
            StartGlobalCooldown();
            stunAnimationTime = stunDuration;

            return false;
        }
        else if (!tVars.recordDistanceTraveled)
        {
            return false;
        }
        return true;
    }

    public void Stun(DamageTypes stunType)
    {
        if (tVars.godMode)
            return;

        if (tVars.INVINCIBLE || globalCooldown > 0 || player.isDead)
            return;

        if (HasStunPrevention())
        {
            return;
        }

        // Hit sound, breathing and camera shake happen for every hit that gets past the checks,
        // including a fatal one.
        gusSounds.PlayHit();
        gusSounds.PlayBreath(true);
        MonoSingleton<GameCamera>.Instance.shakeTimer = MonoSingleton<GameCamera>.Instance.shakeTimerDuration;

        if (ShouldKill())
        {
            AchievementPlayerDamaged();
            Kill(stunType);
        }
        else
        {
            AchievementPlayerDamaged();
            // Remembered so StunRecover can award the achievement for this cause when the stun
            // ends.
            stunnedBy = stunType;
        }
    }

    /// <summary>
    /// Clears all stun state at once, including the prevention points, the cooldown, the animation
    /// and the vignette.
    /// </summary>
    public void ClearStun()
    {
        isStunned = false;
        stunPreventionCount = 0;

        player.animController.stunDuration = 0;
        globalCooldown = 0;
        stunAnimationTime = 0;
        effect_stun.stunDuration = 0;

        gusSounds.PlayBreath(false);
    }

    public void Kill(DamageTypes killType)
    {
        if (tVars.godMode)
                return;

        // A hit during the global cooldown is ignored here as well, so a second hit within about
        // 0.1 seconds of the first does not kill.
        if (tVars.INVINCIBLE || globalCooldown > 0 || player.isDead)
            return;

        globalCooldown = 0;
           
        if (!player.isDead)
        {
            AchievementPlayerDied();

            ResourceLoader.Instance.TransientData.isRunning = false;

            stunAnimationTime = stunDuration;
            globalCooldown = 0;

            player.isDead = true;
            player.allowInput = false;

            player.targetMoveSpeed = 0f;
            player.animController.runSpeed = 0f;

            player.animController.isDead = true;

            bool isSpiderKill = killType == DamageTypes.SPIDER || killType == DamageTypes.SPIDER_LEG || killType == DamageTypes.SPIDER_MOVER || killType == DamageTypes.SPIDER_TENTACLE;
            // The reversed death direction is used only for spider-type kills while the camera is
            // reversed.
            player.animController.death_direction = isSpiderKill && ResourceLoader.Instance.TransientData.cameraMode == CameraMode.REVERSED ? 1 : 0;
            player.PlayerHasDied( killType );

            gusSounds.PlayBreath(false);
            gusSounds.PlayDeath();

            // The long timer keeps the vignette showing after death. When it finally runs out,
            // LateUpdate skips recovery because the player is dead.
            stunAnimationTime = 100;
            effect_stun.stunDuration = stunAnimationTime;

            if (MutatorPowerupSpawner.Instance != null && MutatorPowerupSpawner.Instance.activeMutator != null)
            {
                MutatorPowerupSpawner.Instance.activeMutator.Detach();
            }

            MonoSingleton<GameCamera>.Instance.DoDeathCam();
        }
    }

    void LateUpdate()
    {
        // With a stun duration of 1.5, the timer reaches zero after about 1.5 seconds; on the next
        // frame, isStunned being set triggers recovery once.
        if (stunAnimationTime > 0)
        {
            isStunned = true;
            stunAnimationTime -= Time.deltaTime;
            player.animController.stunDuration = stunAnimationTime;
        }
        else
        {
            if (isStunned)
            {
                isStunned = false;
                player.animController.stunDuration = 0;
                gusSounds.PlayBreath(false);

                if (!player.isDead)
                {
                    StunRecover(stunnedBy);

                    MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.STUNNED);
                }
            }

            // Clamping brings a timer that went negative back to exactly 0, which ShouldKill
            // relies on.
            stunAnimationTime = Mathf.Clamp(stunAnimationTime, 0, 100);
        }

        // The vignette follows the timer every frame.
        effect_stun.stunDuration = stunAnimationTime;
    }

    /// <summary>
    /// Damage types without a case award nothing.
    /// </summary>
    void StunRecover(DamageTypes recoverFrom)
    {
        switch (recoverFrom)
        {
            case DamageTypes.ARTILERY :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.ARTILLERY_STUN);
                break;
            case DamageTypes.BARBWIRE_HIGH :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.BARBED_WIRE_HIGH_STUN);
                break;
            case DamageTypes.BARBWIRE_LOW :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.BARBED_WIRE_LOW_STUN);
                break;
            case DamageTypes.FENCE :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.FENCE_LOW_STUN);
                break;
            case DamageTypes.LANDMINE :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.MINE_STUN);
                break;
            case DamageTypes.SANDBAG_BUNCKER :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.SANDBAG_STUN);
                break;
            case DamageTypes.SPIDER :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.SPIDER_STUN);
                break;
            case DamageTypes.TREE :
                MonoSingleton<AchievementsManager>.Instance.AddId(GameItemAchievementId.TREE_STUN);
                break;
            
        }
    }
}
