/*
 * Drives one product on the conveyor. While the press isn't pressing, the product moves along x
 * each frame. When it hits something tagged Press, it may stop and slow the press, and a coroutine
 * then squashes it, spawns a particle splash, splash decals and a floating points text, adds
 * experience through the money manager, and swaps its sprite or scale. Products with low
 * resistance also shake the camera and grow a detached explosion collider. Touching anything named
 * destroyer removes the product.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ProductBehaviour : MonoBehaviour {

    /// <summary>
    /// isActive lets the product move along the conveyor; collected is set when the smash starts,
    /// so later hits never smash it again.
    /// </summary>
    public bool isActive = false,collected;
    public bool destroyOnSmash;
    public float PressResistance = 1;
    /// <summary>
    /// Start recomputes this from PressResistance.
    /// </summary>
    private float DestructionDelay = 0.1f;
    public bool purchased = false;
    public long PoinstForDestruction = 25;

    public GameObject explosionCollider;
    public float explosionRadius = 3f;

    public MoneyManager moneyMan;
    public ConveyorPress conveyourPress;
    public ParticleSystem SplashEffect;
    public Color[] SplashColor;
    public SplashFx RandomSplasher;
    public SplashText sx;
    public Sprite SmashedTexture;

    Rigidbody2D myRigid;

    /// <summary>
    /// The y scale the squash aims for, and the final scale when there is no smashed sprite and
    /// destroyOnSmash is off.
    /// </summary>
    public Vector3 DestoryTargetScale;

    void Start()
    {
        myRigid = GetComponent<Rigidbody2D>();
        // A resistance of 0.5 gives 0.05 seconds, while a resistance of 1 or more gives zero or
        // less, so the squash loop in kill runs no frames.
        DestructionDelay = 0.1f- PressResistance/10;
    }

    public void Kill(float speedBoost)
    {
        StartCoroutine(kill(speedBoost));
    }

    void Update()
    {
        if (!conveyourPress.isPressing && isActive)
        {
            // Moves conveyorSpeed/60 along x each frame, which is conveyorSpeed per second at 60
            // frames per second; while pressing, the velocity is zeroed instead.
            transform.Translate(conveyourPress.conveyorSpeed / 60f, 0, 0);
        }
        else
        {
            myRigid.velocity = new Vector2(0, 0);
        }
    }

    public void Explode()
    {
        if (explosionCollider != null)
        {
            StartCoroutine(explode());
        }
    }

    IEnumerator explode()
    {
        explosionCollider.GetComponent<CircleCollider2D>().enabled = true;
        // Unparenting lets the wave stay where the product was and keeps the product's squash from
        // scaling it.
        explosionCollider.transform.parent = null;
        for (int i = 0; i < 10; i++)
        {
            // Grows over 10 frames from 0 to 0.9 of explosionRadius, so a radius of 3 peaks at
            // 2.7; afterwards the collider is turned off and shrunk back to 0.1.
            explosionCollider.transform.localScale = new Vector3((float)i/10 * explosionRadius, (float)i / 10 * explosionRadius, (float)i / 10 * explosionRadius);
            yield return null;
        }
        explosionCollider.GetComponent<CircleCollider2D>().enabled = false;
        explosionCollider.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
    }

    IEnumerator kill(float speedBoost)
    {
        if (!collected)
        {
            collected = true;
            GetComponent<Collider2D>().isTrigger = true;
            // lowScale.y is how far y has to drop to reach DestoryTargetScale.y.
            Vector3 lowScale = new Vector3(transform.localScale.x, transform.localScale.y - DestoryTargetScale.y, transform.localScale.z);

            for (float i = 0; i < DestructionDelay; i += Time.deltaTime) {
                // Moves y from 1 toward 1 - lowScale.y; with a starting y of 1 and a target of
                // 0.3, halfway through the delay y is 0.65.
                this.transform.localScale = new Vector3(transform.localScale.x, 1 - lowScale.y * (i / DestructionDelay), transform.localScale.z);
                yield return null;
            }
            // Only products with a resistance below 0.5 shake the camera and explode.
            if (PressResistance < 0.5f)
            {
                Camera.main.GetComponent<ShakePosition>().shake();
                Explode();
            }
            GameObject splash = Instantiate<GameObject>(SplashEffect.gameObject);
            splash.transform.position = transform.position + new Vector3(0,0.4f,-1.25f);
            spawnSplash();
            // The text carries the points and is placed at a random offset under the money
            // counter's grandparent; addExp then adds the same points.
            spawnText(moneyMan.UI_Money_Num,PoinstForDestruction, new Vector2(Random.Range(-300, 300), Random.Range(600, 200)), new Vector2(22, 835));
            moneyMan.addExp(PoinstForDestruction);
            // A smashed sprite takes priority; otherwise the product shrinks to
            // DestoryTargetScale, or to 0.01 when destroyOnSmash is set.
            if (SmashedTexture != null)
            {
                transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = SmashedTexture;
            }
            else if (!destroyOnSmash)
            {
                transform.localScale = DestoryTargetScale;
            }else
            {
                this.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
        }
    }

    void spawnText(UnityEngine.UI.Text textRef,long num,Vector2 position,Vector2 targetPosition)
    {
        GameObject newText = Instantiate<GameObject>(sx.gameObject);
        newText.GetComponent<SplashText>().moneyman = moneyMan;
        newText.GetComponent<SplashText>().num = num;
        newText.transform.parent = textRef.transform.parent.parent;
        newText.transform.localPosition = position;
    }

    void spawnSplash()
    {
        // Makes two decals for each color: one parented to the conveyor press at local y -1.3, and
        // one on the product itself that draws only outside sprite masks.
        for (int i = 0; i < SplashColor.Length; i++)
        {
            GameObject newSplash = Instantiate<GameObject>(RandomSplasher.gameObject);
            newSplash.transform.localScale = new Vector3(0.123f,0.123f,0.123f);
            newSplash.transform.position = new Vector3(this.transform.position.x, -0.927f, -0.26f);
            newSplash.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f)); 
            newSplash.transform.parent = conveyourPress.gameObject.transform;
            newSplash.transform.localPosition = new Vector3(newSplash.transform.localPosition.x, -1.3f, newSplash.transform.localPosition.z);
            newSplash.GetComponent<SplashFx>().myfcukingcolor = SplashColor[i];
            GameObject newSplash2 = Instantiate<GameObject>(RandomSplasher.gameObject);
            newSplash2.transform.position = new Vector3(this.transform.position.x, Random.Range(-0.52f, -0.63f), -0.1f);
            newSplash2.transform.parent = this.gameObject.transform;
            newSplash2.transform.localScale = new Vector3(0.1890236f, 0.1068537f, 0.1890236f);
            newSplash2.GetComponent<SplashFx>().myfcukingcolor = SplashColor[i];
            newSplash2.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name.Contains("destroyer"))
        {
            Destroy(this.gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag.Contains("Press"))
        {
            // Only products with a resistance under 1 stop the conveyor.
            if (PressResistance < 1)
            {
                conveyourPress.isPressing = true;
            }
            // Lowers SpeedDown to resistance / (PressSpeed / 3) when that is smaller; a resistance
            // of 0.6 with a PressSpeed of 3 gives 0.6.
            if (PressResistance / (conveyourPress.PressSpeed / 3f) < conveyourPress.SpeedDown && PressResistance < 1)
            {
                conveyourPress.SpeedDown = PressResistance / (conveyourPress.PressSpeed / 3f);
            }
            conveyourPress.ResetPressResitance(DestructionDelay);
            Kill(conveyourPress.SpeedBoost);
        }
        // A collider named destroyer removes the product here, just as a trigger named destroyer
        // does.
        if (collision.collider.name.Contains("destroyer"))
        {
            Destroy(this.gameObject);
        }
    }
}
