/*
 * Animates a fill bar toward a target percentage and fits a particle emitter to the filled part.
 * setPercentage stores the target and reconfigures the particles at once, while FixedUpdate eases
 * the fill toward the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingBar : MonoBehaviour
{
    public Image loadingBar;
    public Text loadingText;
    public float particleMultiplier = 2;

    public float loadingPercentage = 100;
    public float barSpeedMultiplier = 1;

    public ParticleSystem ps;

    void Start() {
        setPercentage(loadingPercentage);
    }

    public void setPercentage (float percentage) {
        this.loadingPercentage = percentage;

        updateParticleSystem();
    }

    public void setPercentage (int value, int max_value) {
        loadingText.text = value + " / " + max_value;
        // For example, 3 of 12 shows "3 / 12" and sets 25 percent.
        setPercentage((float) value / max_value * 100f);
    }

    void FixedUpdate()
    {
        // Each step closes a fixedDeltaTime share of the remaining gap, such as 2% at 0.02 s, so
        // the bar slows as it nears the target.
        loadingBar.fillAmount = Mathf.Lerp(loadingBar.fillAmount, loadingPercentage / 100, Time.fixedDeltaTime);
    }

    public void updateParticleSystem () {
        if (ps == null) return;

        ParticleSystem.MainModule mainModule = ps.main;
        mainModule.maxParticles = (int)(loadingPercentage * particleMultiplier);

        ParticleSystem.EmissionModule emissionModule = ps.emission;

        ParticleSystem.MinMaxCurve rateOverTimeModule = emissionModule.rateOverTime;
        rateOverTimeModule.constantMin = (int)(mainModule.maxParticles * 0.3f);
        rateOverTimeModule.constantMax = (int)(mainModule.maxParticles * 0.5f);
        // MinMaxCurve is a struct copy, so the edited curve must be assigned back.
        emissionModule.rateOverTime = rateOverTimeModule;
        
        ParticleSystem.ShapeModule shapeModule = ps.shape;
        var size = loadingBar.GetComponent<RectTransform>().sizeDelta;
        var scale = size;
        scale.x *= loadingPercentage / 100;

        shapeModule.scale = new Vector3(scale.x, 0, scale.y);
        // At 50% on a 200-wide bar, the emitter is 100 wide at x = -50, the centre of the bar's
        // left half.
        shapeModule.position = new Vector3(-(size.x / 2 * (1 - loadingPercentage / 100)), 0, 0);
    }
}
