/*
 * Each frame mirrors the player vehicle's boost state into a fill bar and a glow at double
 * strength.
 */
using UnityEngine;

public class BoostButton:MonoBehaviour
{
	public UISprite TurboFill;
    public UISprite Glow;

	void Start()
	{
	
	}
		
	void Update()
	{
		Vehicle vehicle = GameController.RaceController.PlayerVehicle;

        if (vehicle == null)
        {
            return;
        }

        TurboFill.fillAmount = vehicle.BoostState;
        Glow.alpha = 2.0f * vehicle.BoostState;
	}
}
