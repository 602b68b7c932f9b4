/*
 * Drives a background prefab's ambience. At Start it identifies which background it is from its
 * instance name, rolls weather and a random sun/moon angle, and picks background music. Each frame
 * it scrolls a cloud, rotates the sun/moon pivot with fading glows, pulses the water light and,
 * for backgrounds 1–3, crossfades day and night music. CheckChapter sets backType and the weather
 * and day/night flags that BGM, CheckSunMoon and ChangeSound later read, so it must run before
 * BGM. The static backgroundBGM and isWeather are shared by every instance; LayerMove and
 * StartLayer are called from outside to parallax-scroll environLayers against the camera.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BackgroundEffects : MonoBehaviour
{
    /// <summary>
    /// Set in Start to this object's AudioSource. It is static so BGMStatus can reach it without an
    /// instance, which means each newly started background replaces it.
    /// </summary>
    public static AudioSource backgroundBGM;

    public Transform sunmoon;
    public SpriteRenderer Sky;
    public SpriteRenderer Cloud_1;
    public SpriteRenderer Cloud_2;
    public SpriteRenderer Star;
    public SpriteRenderer Sun;
    public SpriteRenderer Moon;
    public Animator Whale;

    float cloudHeight;
    float cloudDepth;

    public ParticleSystem cloudParticle_1;
    public SpriteRenderer globalLight;
    public SpriteRenderer moonLight;
    public SpriteRenderer sunLight;

    public ParticleSystem starFall;
    public GameObject rain;
    public GameObject snow;
    public AudioClip rainBGM;
    /// <summary>
    /// Static flag, reset in Awake so weather from an earlier background does not carry over.
    /// Weather sets it; BGM, CheckSunMoon and SunMoonMove read it, and SunMoonMove skips the light
    /// fades while it is true.
    /// </summary>
    public static bool isWeather;
    public bool isRain = false;
    public bool isSnow = false;

    Color waterLight;
    /// <summary>
    /// Per-frame step for each water light channel. CheckChapter computes it once, for Background_4
    /// only, as the channel's range times colorChangeRate.
    /// </summary>
    float delta_R, delta_G, delta_B, delta_A;
    public float maxWaterColor_R;
    public float maxWaterColor_G;
    public float maxWaterColor_B;
    public float maxWaterColor_A;
    public float minWaterColor_R;
    public float minWaterColor_G;
    public float minWaterColor_B;
    public float minWaterColor_A;
    /// <summary>
    /// Fraction of each channel's range covered per frame. A value of 0.1 gives about ten frames
    /// per sweep.
    /// </summary>
    public float colorChangeRate;
    /// <summary>
    /// Scales the sunmoon spin: SunMoonMove turns it by changeRate × 10000 degrees per second, so
    /// 0.001 gives 10°/s and a full day/night cycle in 36 s.
    /// </summary>
    public float changeRate;

    public GameObject LevelCam;
    public List<SpriteRenderer> environLayers = new List<SpriteRenderer>();
    private List<Vector3> LayerPos = new List<Vector3>();
    /// <summary>
    /// Filled by StartLayer, with LayerSpeed[i] = 1/(i+1) and Layer_x[i] holding the layer's latest
    /// x. Both need one entry per environLayers item before LayerMove runs.
    /// </summary>
    private List<float> LayerSpeed = new List<float>();
    private List<float> Layer_x = new List<float>();

    /// <summary>
    /// True while the channel climbs toward its first bound, false while it returns toward the
    /// second. WaterLight flips them at each bound.
    /// </summary>
    bool colorR = true;
    bool colorG = true;
    bool colorB = true;
    bool colorA = true;

    Vector3 lastpos;
    /// <summary>
    /// Camera position from the latest LayerMove, or from Start. LayerMove uses it to get how far
    /// the camera moved since then.
    /// </summary>
    Vector3 Campos;
    float cameraMove;
    float x_bound;
    float layerSpeed;

    /// <summary>
    /// Ranges 0–5 and comes from the instance name in CheckChapter. It selects the music and which
    /// setup steps run, and stays 0 for an unmatched name.
    /// </summary>
    int backType;

    /// <summary>
    /// Records which phase already triggered ChangeSound, so CheckSunMoon starts it once per
    /// day/night transition rather than every frame.
    /// </summary>
    bool bDayChecked;
    bool bNightChecked;
    /// <summary>
    /// Current phase from the sun/moon angle: day for (180, 360], night for (0, 180].
    /// </summary>
    bool bDay, bNight;

    /// <summary>
    /// Camera x before the latest move. StartLayer seeds it with 18, the same x threshold LayerMove
    /// checks.
    /// </summary>
    float prevPos;

    void Awake()
    {
        // Awake runs before Start, so this reset lands before CheckChapter may set weather again.
        isWeather = false;
    }

    void Start()
    {
        backgroundBGM = GetComponent<AudioSource>();

        // Replaces any inspector-assigned camera with the scene object named "Main Camera".
        LevelCam = GameObject.Find("Main Camera");

        Campos = LevelCam.transform.position;

        // CheckChapter must come first because BGM reads the backType and isWeather it sets.
        CheckChapter();
        BGM();

    }

    void BGM()
    {
        backgroundBGM.enabled = Global.isBGM;

        // With weather, every type gets audioResource[2]. Without it, only types 0, 4 and 5 get a
        // clip here; types 1–3 are left to ChangeSound once CheckSunMoon sees the first day or
        // night phase.
        if(!isWeather){
            switch (backType) {
                case 0 : 
                    backgroundBGM.clip = SoundManager.audioResource[3];
                    break;
                case 4:
                    backgroundBGM.clip = SoundManager.audioResource[8];
                    break;
                case 5:
                    backgroundBGM.clip = SoundManager.audioResource[10];
                    break;
            }
        }
        else
        {
            backgroundBGM.clip = SoundManager.audioResource[2];
        }  

        if(Global.isBGM) {
            // Nothing here calls Play; switching the source off and back on is how playback
            // restarts. Volume then fades to 1 over five seconds.
            backgroundBGM.enabled = false;
            backgroundBGM.enabled = true;
            TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 1);
        }
    }

    /// <summary>
    /// Applies the global music toggle to whichever source backgroundBGM currently holds. Unlike
    /// BGM, it sets the volume at once instead of fading.
    /// </summary>
    public static void BGMStatus()
    {
        backgroundBGM.enabled = Global.isBGM;

        if(Global.isBGM) {
            backgroundBGM.enabled = false;
            backgroundBGM.enabled = true;
            backgroundBGM.volume = 1;
        }
        else
            backgroundBGM.volume = 0;
    }

    void CheckSunMoon() 
    {
        // Day/night crossfades apply only to backgrounds 1–3 with music on and no weather. Both
        // checked flags start false, so the first Update after Start already starts ChangeSound
        // for the phase CloudSunMoonSetting picked.
        if(Global.isBGM && !isWeather && (backType == 1 || backType == 2 || backType == 3))
        {
            if(bDay && !bDayChecked)
            {
                bNightChecked = false;
                bDayChecked = true;
                StartCoroutine("ChangeSound");
            }
            else if(bNight && !bNightChecked)
            {
                bNightChecked = true;
                bDayChecked = false;
                StartCoroutine("ChangeSound");
            }
        }
    }

    /// <summary>
    /// Fades out over five seconds, waits those five seconds, swaps in the clip for the current
    /// phase and backType, then fades back in over five seconds. bDay and bNight are read after the
    /// wait, so the clip matches the phase at that moment.
    /// </summary>
    IEnumerator ChangeSound()
    {
        TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 0);

        yield return new WaitForSeconds(5.0f);

        if(bDay) 
        {
            switch (backType)
            {
                case 1: 
                    backgroundBGM.clip = SoundManager.audioResource[1];
                    break;
                case 2:
                    backgroundBGM.clip = SoundManager.audioResource[4];
                    break;
                case 3:
                    backgroundBGM.clip = SoundManager.audioResource[6];
                    break;
            }

        } else if(bNight)
        {
            switch (backType)
            {
                case 1 : 
                    backgroundBGM.clip = SoundManager.audioResource[3];
                    break;
                case 2 :
                    backgroundBGM.clip = SoundManager.audioResource[5];
                    break;
                case 3:
                    backgroundBGM.clip = SoundManager.audioResource[7];
                    break;
            }
        }

        // Disabled first, then re-enabled only if music is still on, which restarts the source
        // with the new clip.
        backgroundBGM.enabled = false;
        backgroundBGM.enabled = Global.isBGM;
        TweenVolume.Begin(backgroundBGM.gameObject, 5.0f, 1);
    }

    /// <summary>
    /// Derives the static isWeather from the isSnow and isRain flags; the else-if covers the case
    /// where neither is set.
    /// </summary>
    public void Weather()
    {
        if(isSnow || isRain) {
            isWeather = true;
        } else if(!isSnow && !isRain) {
            isWeather = false;
        }

        // Under weather, this dims the star, sun and moon, hides both glow sprites by zeroing
        // their alpha, and stops the falling stars. SunMoonMove then leaves the glows alone, so
        // they stay hidden.
        if(isWeather)
        {
            Star.color = new Color(1,1,1,0.5f);
            // Requires a ParticleSystem component on the Star object.
            Star.gameObject.GetComponent<ParticleSystem>().startColor = new Color(1f,1f,1f,0.5f);
            Sun.color = new Color(0.7f,0.7f,0.7f,1);
            Moon.color = new Color(0.7f,0.7f,0.7f,1);
            sunLight.color = new Color(1,1,1,0);
            moonLight.color = new Color(1,1,1,0);
            starFall.enableEmission = false;
        }
    }

    void CloudSunMoonSetting()
    {
        // Records the cloud's starting height and depth, which CloudMove reuses when it wraps the
        // cloud back to x = 0.
        if(Cloud_1 != null)
        {
            cloudHeight = Cloud_1.transform.localPosition.y;
            cloudDepth = Cloud_1.transform.localPosition.z;
        }

        if(sunmoon != null) 
        {
            var sun = sunmoon.eulerAngles.z;
            // The current angle is discarded for a random whole degree from 0 to 359; the int
            // overload excludes the upper bound.
            sun = Random.Range(0,360);

            sunmoon.eulerAngles = new Vector3(0, 0, sun);

            // For example, 270° sets day and 90° sets night. At exactly 0°, neither branch matches
            // and bDay and bNight keep their earlier values.
            if(sunmoon.eulerAngles.z <= 360 && sunmoon.eulerAngles.z > 180) {
                bDay = true;
                bNight = false;
            }

            if(sunmoon.eulerAngles.z <= 180) {
                if(sunmoon.eulerAngles.z > 0) {
                    bDay = false;
                    bNight = true;
                }
            }
        }

    }

    void WeatherSetting()
    {
        if(backType == 1 || backType == 2)
        {
            // Random.Range(0, 5) on ints yields 0–4, so rain comes with a 1-in-5 chance. isSnow is
            // not rolled and keeps its inspector value.
            int typeNum = Random.Range(0, 5);

            if(typeNum == 1) 
                isRain = true;
            else
                isRain = false;
            
            // Weather runs before the objects are toggled and before BGM, so the weather clip and
            // the dimmed sky are settled within the same Start.
            Weather();

            snow.SetActive(isSnow);
            rain.SetActive(isRain);
        }
    }

    void WaterLight()
    {
        // Only the Background_4 instance animates, matching the single CheckChapter case that
        // computes the deltas.
        if(this.gameObject.name == "Background_4(Clone)")
        {
            // Steps run once per Update call and are not scaled by Time.deltaTime. Red climbs by
            // delta_R until it passes minWaterColor_R, is clamped there, then falls until
            // maxWaterColor_R and climbs again. For example, min 0.6, max 0.2 and rate 0.1 give a
            // delta of 0.04 and about ten frames each way.
            if(waterLight.r <= minWaterColor_R && colorR)
                waterLight.r += delta_R;
            else if(waterLight.r >= minWaterColor_R) {
                waterLight.r = minWaterColor_R;
                colorR = false;
            }

            // Runs in the same frame as the flip above, so the clamped value takes its first step
            // back immediately.
            if(!colorR) {
                waterLight.r -= delta_R;
                if(waterLight.r <= maxWaterColor_R) {
                    waterLight.r = maxWaterColor_R;
                    colorR = true;
                }
            }

            // Green is the mirror case: it climbs toward maxWaterColor_G and falls back to
            // minWaterColor_G, matching how delta_G is computed.
            if(waterLight.g <= maxWaterColor_G && colorG)
                waterLight.g += delta_G;
            else if(waterLight.g >= maxWaterColor_G) {
                waterLight.g = maxWaterColor_G;
                colorG = false;
            }

            if(!colorG) {
                waterLight.g -= delta_G;
                if(waterLight.g <= minWaterColor_G) {
                    waterLight.g = minWaterColor_G;
                    colorG = true;
                }
            }

            // Blue and alpha follow the same pattern as red, rising to the min field and falling
            // to the max field.
            if(waterLight.b <= minWaterColor_B && colorB)
                waterLight.b += delta_B;
            else if(waterLight.b >= minWaterColor_B) {
                waterLight.b = minWaterColor_B;
                colorB = false;
            }

            if(!colorB) {
                waterLight.b -= delta_B;
                if(waterLight.b <= maxWaterColor_B) {
                    waterLight.b = maxWaterColor_B;
                    colorB = true;
                }
            }

            if(waterLight.a <= minWaterColor_A && colorA)
                waterLight.a += delta_A;
            else if(waterLight.a >= minWaterColor_A) {
                waterLight.a = minWaterColor_A;
                colorA = false;
            }

            if(!colorA) {
                waterLight.a -= delta_A;
                if(waterLight.a <= maxWaterColor_A) {
                    waterLight.a = maxWaterColor_A;
                    colorA = true;
                }
            }

            globalLight.color = new Color(waterLight.r, waterLight.g, waterLight.b, waterLight.a);
        }
    }

    void WhaleSetting()
    {
        // Picks a random Swim value from 0 to 6, since the int overload excludes 7. WhaleAnimation
        // sets it to 999 one second later, so the value is held only briefly.
        Whale.SetInteger("Swim", Random.Range(0, 7));
        StartCoroutine("WhaleAnimation");
    }

    IEnumerator WhaleAnimation()
    {
        yield return new WaitForSeconds(1.0f);

        Whale.SetInteger("Swim", 999);
    }

    void CheckChapter()
    {
        // Instantiated prefabs carry the "(Clone)" suffix, so the match is on the instance name.
        // Tutorial variants map to the same backType as their counterparts.
        var getName = this.gameObject.name;

        switch(getName)
        {
            case "StartBackground(Clone)" :
                backType = 0;
                CloudSunMoonSetting();
                break;

            case "Background(Clone)" :
                backType = 1;
                WeatherSetting();
                CloudSunMoonSetting();
                break;

            case "Background_2(Clone)":
                backType = 2;
                WeatherSetting();
                CloudSunMoonSetting();
                break;

            case "Background_3(Clone)" :
                backType = 3;
                CloudSunMoonSetting();
                break;

            case "Background_4(Clone)" :
                backType = 4;
                WhaleSetting();
                // The pulse starts from the light's current colour. Each delta's sign follows the
                // direction that channel first moves in WaterLight.
                waterLight = globalLight.color;
                delta_R = (minWaterColor_R - maxWaterColor_R) * colorChangeRate;
                delta_G = (maxWaterColor_G - minWaterColor_G) * colorChangeRate;
                delta_B = (minWaterColor_B - maxWaterColor_B) * colorChangeRate;
                delta_A = (minWaterColor_A - maxWaterColor_A) * colorChangeRate;
                break;

            case "Background_5(Clone)" :
                backType = 5;
                break;

            case "Tuto_Background_1(Clone)" :
                backType = 1;
                WeatherSetting();
                CloudSunMoonSetting();
                break;

            case "Tuto_Background_2(Clone)" :
                backType = 2;
                WeatherSetting();
                CloudSunMoonSetting(); 
                break;
            
            case "Tuto_Background_3(Clone)" :
                backType = 3;
                // Sets the clip directly. BGM keeps it, because type 3 has no case there and no
                // weather roll runs for this variant.
                backgroundBGM.clip = SoundManager.audioResource[6];
                break;
            
            case "Tuto_Background_4(Clone)" :
                backType = 4;
                break;
            
            case "Tuto_Background_5(Clone)" :
                backType = 5;
                break;
        }
    }

    void CloudMove()
    {
        if(Cloud_1 != null) 
        {
            // Moves left at 0.5 units per second, so the wrap from x = 0 to −12.8 takes about 25.6
            // s. cloudHeight and cloudDepth are 0 if CloudSunMoonSetting did not run for this
            // background.
            Cloud_1.transform.Translate(-0.5f * Time.deltaTime, 0 , 0);
            if(Cloud_1.transform.localPosition.x <= -12.8f)
                Cloud_1.transform.localPosition = new Vector3(0, cloudHeight, cloudDepth);
        }
    }
    
    void SunMoonMove()
    {
        if(sunmoon != null)
        {
            // The rotation is negative, so the angle decreases: day (180, 360] gives way to night
            // (0, 180], and passing 0 wraps back to day.
            sunmoon.transform.Rotate(0, 0, -changeRate*10000 * Time.deltaTime);

            if(!isWeather)
            {
                if(sunmoon.transform.eulerAngles.z <= 360 && sunmoon.transform.eulerAngles.z > 180) {
                    bDay = true;
                    bNight = false;
                    Color moonColor = moonLight.color;
                    Color sunColor = sunLight.color;

                    // In the day branch, the moon glow fades at 0.1 alpha per second and is
                    // deactivated at 0. Meanwhile, the sun glow is activated and rises to a cap of
                    // 0.3, which takes 3 s from zero.
                    if(moonColor.a > 0)
                    {
                        moonColor.a -= 0.1f * Time.deltaTime;
                        moonLight.color = moonColor;

                        if(moonColor.a <= 0)
                        {
                            moonColor.a = 0;
                            moonLight.color = moonColor;
                            moonLight.gameObject.SetActive(false);
                        }
                    }

                    if(sunColor.a >= 0)
                    {
                        sunLight.gameObject.SetActive(true);
                        sunColor.a += 0.1f * Time.deltaTime;
                        sunLight.color = sunColor;

                        if(sunColor.a > 0.3f)
                        {
                            sunColor.a = 0.3f;
                            sunLight.color = sunColor;
                        }
                    }
                }

                // The night branch mirrors the day branch with the roles of sun and moon swapped.
                if(sunmoon.transform.eulerAngles.z <= 180) {
                    if(sunmoon.transform.eulerAngles.z > 0) {
                        bDay = false;
                        bNight = true;
                        Color moonColor = moonLight.color;
                        Color sunColor = sunLight.color;

                        if(moonColor.a >= 0)
                        {
                            moonLight.gameObject.SetActive(true);
                            moonColor.a += 0.1f * Time.deltaTime;
                            moonLight.color = moonColor;

                            if(moonColor.a > 0.3f)
                            {
                                moonColor.a = 0.3f;
                                moonLight.color = moonColor;
                            }
                        }

                        if(sunColor.a > 0)
                        {
                            sunColor.a -= 0.1f * Time.deltaTime;
                            sunLight.color = sunColor;

                            if(sunColor.a <= 0)
                            {
                                sunColor.a = 0;
                                sunLight.color = sunColor;
                                sunLight.gameObject.SetActive(false);
                            }
                        }
                    }   
                }
            }
        }
    }

    /// <summary>
    /// SunMoonMove updates bDay and bNight before CheckSunMoon reads them, so a phase change is
    /// acted on in the same frame.
    /// </summary>
    void Update()
    {
        CloudMove();
        SunMoonMove();
        WaterLight();
        CheckSunMoon();
    }

    /// <summary>
    /// Precondition: StartLayer has run, so LayerSpeed and Layer_x have an entry for every layer.
    /// Does nothing while the camera is left of x = 18.
    /// </summary>
    public void LayerMove() {
        if(LevelCam.transform.position.x >= 18)
        {
            prevPos = Campos.x;

            Campos = LevelCam.transform.position;
            cameraMove = Campos.x - prevPos;
            
            // Both branches compute x − cameraMove × LayerSpeed[i], moving each layer against the
            // camera by its share. A +2 camera move shifts layer 0 by −2 and layer 1 by −1.
            if(prevPos != Campos.x) {
                for(int i = 0; i < environLayers.Count; i++) {
                    if(prevPos > Campos.x) {
                        Layer_x[i] = environLayers[i].transform.position.x - cameraMove * LayerSpeed[i];
                        environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
                    }
                    else {
                        Layer_x[i] = environLayers[i].transform.position.x + cameraMove * -LayerSpeed[i];
                        environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
                    }
                }
            }
        } 
    }

    public void StartLayer() {
        // Treats x = 18 as the reference point and offsets each layer as if the camera had moved
        // from there to its current Campos.x.
        prevPos = 18;
        cameraMove = Campos.x - prevPos;
        
        for(int i = 0 ; i < environLayers.Count ; i++)
        {
            Layer_x.Add(environLayers[i].transform.position.x);
            // Speed falls with list index (1, 0.5, 0.333…), so later layers move less. For
            // example, Campos.x = 20 gives cameraMove 2, shifting layer 0 by −2 and layer 1 by −1.
            layerSpeed = 1.0f / (i+1);
            LayerSpeed.Add(layerSpeed);

            Layer_x[i] = environLayers[i].transform.position.x + cameraMove * -LayerSpeed[i];
            environLayers[i].transform.position = new Vector3(Layer_x[i], environLayers[i].transform.position.y, environLayers[i].transform.position.z);
        }
    }

}
