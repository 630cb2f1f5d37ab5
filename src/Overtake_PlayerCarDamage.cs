/*
 * Tracks damage to the player's car from collisions, shows it on two UI fill images, and ends the
 * run when the car is wrecked or left off its wheels. OnCollisionEnter adds damage per contact
 * point, and Update watches how many wheels touch the ground. Both paths end through delayed
 * Invoke calls: EndRacing opens the repair menu on TrackbuilderRef once Damaged reaches 1, and
 * EndGameCheck ends the race if the car is still on too few wheels. OnGUI flashes a full-screen
 * damage texture once damage passes 0.8.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Overtake_PlayerCarDamage : MonoBehaviour
{
    [HideInInspector]
    public TrackBuilder TrackbuilderRef;

    [HideInInspector]
    public float Damaged = 0;

    public float BodyStrengh = 10f;

    /// <summary>
    /// Both images are assigned by other code and must be set before Start, which writes to them.
    /// </summary>
    [HideInInspector]
    public Image DamageBar;

    [HideInInspector]
    public Image DamageCircle;

    public Texture2D DamageEffect;

    public GameObject FireParticleSystem;

    public GameObject DustParticleEffect;

    public GameObject SparkeParticleEffect;

    public AudioClip ExplosionClip;
    public AudioClip SparkeClip;

    AudioSource ExplosionAudioSource;
    AudioSource SparkeAudioSource;

    Overtake_GameManager gameManager;

    float angle;
    int index;
    int count;
    int i;

    /// <summary>
    /// Accumulated seconds, used only to time the OnGUI flash; OnGUI resets it.
    /// </summary>
    float deltaTime;
    /// <summary>
    /// True while at least three wheels are grounded; its change from true to false arms the
    /// delayed end check.
    /// </summary>
    bool tireOnGround = true;

    Axles axles;

    void Start()
    {
        gameManager = Overtake_GameManager.GetInstance();
        axles = this.GetComponent<Axles>();

        ExplosionAudioSource = this.gameObject.AddComponent<AudioSource>();
        ExplosionAudioSource.clip = ExplosionClip;
        ExplosionAudioSource.volume = 1f;
        ExplosionAudioSource.spatialBlend = 0;


        SparkeAudioSource = this.gameObject.AddComponent<AudioSource>();
        SparkeAudioSource.clip = SparkeClip;
        SparkeAudioSource.volume = 1f;
        SparkeAudioSource.spatialBlend = 0;

        Damaged = 0f;
        DamageBar.fillAmount = Damaged;
        DamageCircle.fillAmount = Damaged;
    }
    

    void Update()
    {
        deltaTime += Time.deltaTime;

        count = 0;
        for (i = 0; i < axles.allWheels.Length; i++)
        {
            if (axles.allWheels[i].onGroundDown)
            {
                count++;
            }
        }

        // Fewer than three grounded wheels counts as off the road. The Invoke is armed only on the
        // frame the car leaves the ground, so staying airborne does not queue one check per frame.
        if (count < 3)
        {
            if (tireOnGround)
            {
                Invoke("EndGameCheck",3f);
            }
            tireOnGround = false;
        }
        else
        {
            tireOnGround = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact decides the camera shake: any hit not made by a wheel collider
        // shakes the selected camera.
        if (collision.contacts[0].thisCollider.gameObject.layer != LayerMask.NameToLayer("Wheel"))
        {
            Overtake_CameraManager.Instance.GetSelectedCamera().IsCollisionShake = true;
        }

        // Contacts on Wheel or Wooden layer colliders are skipped and add no damage.
        for (index = 0; index < collision.contacts.Length; index++)
        {
            if (collision.contacts[index].thisCollider.gameObject.layer == LayerMask.NameToLayer("Wheel") 
                || collision.contacts[index].thisCollider.gameObject.layer == LayerMask.NameToLayer("Wooden"))
                continue;

            // An angle above 160 degrees means the surface normal points almost straight against
            // the car's forward direction, that is, a head-on hit. Vector3.Angle is never
            // negative, so Abs leaves it unchanged.
            angle = Vector3.Angle(collision.contacts[index].normal, transform.forward);

            // A head-on hit with a Dangerous object wrecks the car outright: damage jumps to 1 and
            // EndRacing runs one second later.
            if (Mathf.Abs(angle) > 160 && collision.gameObject.layer == LayerMask.NameToLayer("Dangerous"))
            {
                if(FireParticleSystem != null)
                {
                    ExplosionAudioSource.Play();
                    Instantiate(FireParticleSystem, transform.position, transform.rotation);
                }

                Damaged = 1;
                Invoke("EndRacing", 1);
                return;
            }

            // Damage is added per contact rather than per collision, so one impact with several
            // contact points counts several times. A Dangerous contact adds 0.03, so 34 of them
            // reach 1; a Metal-tagged contact adds 0.005 and needs 200.
            if (collision.gameObject.tag.Contains("Metal") ||collision.gameObject.layer == LayerMask.NameToLayer("Dangerous"))
            {
                if (collision.gameObject.tag.Contains("Metal"))
                    Damaged += 0.005f;
                else
                    Damaged += 0.03f;

                DamageBar.fillAmount = Damaged;
                DamageCircle.fillAmount = Damaged;

                if(SparkeParticleEffect != null)
                {
                    SparkeAudioSource.Play();
                    Instantiate(SparkeParticleEffect, collision.contacts[index].point, Quaternion.identity);
                }

                if (Damaged >= 1f)
                {
                    Invoke("EndRacing", 1);
                    return;
                }
            }
            else
            {
                // Any other contact adds 0.001.
                Damaged += 0.001f;
                DamageBar.fillAmount = Damaged;
                DamageCircle.fillAmount = Damaged;

                if (Damaged >= 1f)
                {
                    Invoke("EndRacing", 1);
                    return;
                }
            }


        }
    }

    public void EndRacing()
    {
        // This runs from Invoke one second after the car is wrecked. Damage is checked again here,
        // so a call made while damage is below 1 does nothing.
        if(TrackbuilderRef != null && Damaged >= 1f)
        {
            TrackbuilderRef.ShowRapairMenu();
        }
    }

    /// <summary>
    /// This fires three seconds after the car left the ground. It ends the race only if the car
    /// still has fewer than three wheels down at that moment.
    /// </summary>
    void EndGameCheck()
    {
        if (axles == null)
            return;

        if (tireOnGround)
            return;

        TrackbuilderRef.EndRace();
    }

    void OnGUI()
    {
        // Nothing is drawn at 0.8 damage or below, when no texture is set, or while timeScale is
        // zero.
        if (Damaged <= 0.8f || DamageEffect == null || Time.timeScale == 0)
            return;

        // As deltaTime counts up, the overlay shows for its first 0.2 seconds and stays hidden
        // until 0.4. The counter then restarts, so the overlay blinks about every 0.4 seconds.
        if (deltaTime < 0.2f)
        {
            GUI.depth = -1000;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), DamageEffect);
        }
        else if (deltaTime > 0.4f)
        {
            deltaTime = 0;
        }

    }
}
