/*
 * Pulls stars toward this object. While GameEngine.bGameStart is set, any object whose name up to
 * the first underscore is "Star(Clone)" or "DeathStar(Clone)" and that enters or stays in the
 * trigger is registered once. Each physics step then moves every registered object toward this
 * transform. The pull per step grows with the time since registration, so captured objects speed
 * up as they approach. Each step also enables or disables the AudioSource to match Global.isSFX.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Magnet : MonoBehaviour
{
    #region attributes
    private class MagnetizedObject
    {
        public GameObject obj;
        private float time;
        public float speed = 1.0f;

        public MagnetizedObject(GameObject obj)
        {
            this.obj = obj;
            this.time = Time.time;
        }

        /// <summary>
        /// Speed times seconds since capture: at speed 1, half a second after capture the object
        /// may move up to 0.5 units in that step.
        /// </summary>
        public float step()
        {
            return this.speed * (Time.time - this.time);
        }

        public void pull(Vector2 pos)
        {
            this.obj.transform.position = Vector2.MoveTowards(this.obj.transform.position, pos, this.step());
        }
    }

    private List<MagnetizedObject> pullObjects;
    #endregion

    #region methods
    // Use this for initialization
    void Start()
    {
        pullObjects = new List<MagnetizedObject>();
    }

    void FixedUpdate()
    {
        // Unity reports destroyed objects as equal to null, so stars removed elsewhere are dropped
        // before anything is pulled.
        pullObjects.RemoveAll(o => o.obj == null);
        foreach (MagnetizedObject mo in pullObjects) {
            try{
                mo.pull(this.transform.position);
            }catch(Exception){
            }
        }
        this.GetComponent<AudioSource>().enabled = Global.isSFX;

    }

    void OnTriggerEnter2D(Collider2D col){
        PullObject (col);
    }

    void OnTriggerStay2D(Collider2D col){
        PullObject (col);
    }

    private void PullObject(Collider2D col)
    {
        // Ensures the list exists even if a trigger callback arrives while it is still unset.
        if (pullObjects == null)
        {
            pullObjects = new List<MagnetizedObject>();
        }
        if (GameEngine.bGameStart)
        {
            // Only the name text before the first underscore is compared.
            switch (col.gameObject.name.Split('_')[0])
            {
                case "Star(Clone)":
                    // OnTriggerStay fires repeatedly, so checking the instance id keeps each star
                    // registered once and stops its pull timer from restarting.
                    if (!pullObjects.Exists(o => o.obj.GetInstanceID() == col.gameObject.GetInstanceID()))
                    {
                        MagnetizedObject mo = new MagnetizedObject(col.gameObject);
                        pullObjects.Add(mo);
                    }
                    break;
                case "DeathStar(Clone)":
                    if (!pullObjects.Exists(o => o.obj.GetInstanceID() == col.gameObject.GetInstanceID()))
                    {
                        MagnetizedObject mo = new MagnetizedObject(col.gameObject);
                        pullObjects.Add(mo);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    #endregion

}
