/*
 * Picks a random sprite from the array and shows it, then fades its alpha from the starting color
 * to zero over six seconds before destroying the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SplashFx : MonoBehaviour
{
    private SpriteRenderer me;
    public Sprite[] sprites;

    public Color myfcukingcolor = new Color(1f, 1f, 1f, 1f);
    private void Start()
    {
        me = this.GetComponent<SpriteRenderer>();

        // The integer overload of Random.Range excludes the upper bound, so any valid index can be
        // chosen.
        me.sprite = sprites[Random.Range(0, sprites.Length)];

        StartCoroutine(showSlpash());
    }

    IEnumerator showSlpash() 
    {
        for(float i = 0; i < 6; i += Time.deltaTime)
        {
            // RGB stay fixed while alpha falls linearly, so at i = 3 the alpha is half its
            // starting value.
            me.color = Color.Lerp(myfcukingcolor, new Color(myfcukingcolor.r, myfcukingcolor.g, myfcukingcolor.b, 0), i / 6);
            yield return null;
        }
        Destroy(gameObject);
    }
}
