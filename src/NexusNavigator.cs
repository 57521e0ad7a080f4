/*
 * Lets the player, once they have the navigator tech, pick a jump destination for the attached
 * WarpNexus from the map. Taking focus activates the nexus and points the map at it. The first
 * interact opens map mode, a click on a nexus icon there sets the destination, and a later
 * interact starts the jump. The flare light fades in while the nexus is active and out otherwise,
 * and the prompt text follows the same stages.
 */
using UnityEngine;

public class NexusNavigator : Interactable {
	public Light flareLight;
	private float normalIntensity;
	private WarpNexus _nexus;
	protected override void Start()
	{
		base.Start();
		// The inspector intensity is kept as the fade-in target, and the light starts dark.
		normalIntensity = flareLight.intensity;
		flareLight.intensity = 0;

	}

	private WarpNexus Nexus {
		get {
			if(_nexus == null){
				_nexus = GetComponent<WarpNexus>();
			}
			return _nexus;
		}
	}

	public override bool CanPlayerInteract {
		get {
			if(!Player.PlayerHasTech("NEXUS_NAVIGATOR")){
				return false;
			}
			return base.CanPlayerInteract;
		}
	}

	void Update(){
		if(Nexus.active){
			// MoveTowards at one unit per second, so a flare of intensity 2 takes two seconds to
			// fully light.
			flareLight.intensity = Mathf.MoveTowards(flareLight.intensity, normalIntensity, Time.deltaTime);
			if(HasFocus && MapManager.IsMapMode){
				if(Input.GetMouseButtonDown(0)){
					
					var targets = Manager<MapManager>.Instance.mapCameraTexture.MouseTargets;
					// Every hit that carries a NexusIcon is applied in turn, so when several are
					// hit the last one wins.
					foreach(var hit in targets){
						NexusIcon nexusIcon = hit.collider.GetComponentInParent<NexusIcon>();
						if(nexusIcon != null){
							MapManager.NavigatorTarget = nexusIcon;
							Nexus.destination = SuperCoordinates.FromMapCoord(nexusIcon.transform.position, Nexus.SuperCoordinates.universe);
							UpdatePrompt();
						}

					}
				}
			}
		}else{
			flareLight.intensity = Mathf.MoveTowards(flareLight.intensity, 0, Time.deltaTime);
		}
	}
	public override void Interact()
	{
		// interact once opens the map
		if (!MapManager.IsMapMode)
		{
			MapManager.IsMapMode = true;

		}else{
			// second interact starts the transition
			Nexus.BeginJump();

		}
        UpdatePrompt();

	}
	public override void SetAsFocus()
	{
		base.SetAsFocus();
		if (!Nexus.active)
		{
			Nexus.Activate();
			SoundManager.PlaySound(SoundManager.GameSound.NEXUS_ACTIVATE, transform.position);
		}
		MapManager.NavigatorTarget = Nexus.MapIcon;
		UpdatePrompt();

		MapManager.CurrentNexus = this;
	}
	public override void ClearFocus()
	{
		base.ClearFocus();
        
		MapManager.CurrentNexus = null;
	}

	void UpdatePrompt(){
		if(Nexus.active){
			if(MapManager.IsMapMode){
                if (Nexus.DestinationSet)
                {
                    Manager<UIManager>.Instance.interactionPrompt.SetText("Nexus Gateway",
                                                                      "Press 'X' Again to Begin Jump");
                }else{
                    Manager<UIManager>.Instance.interactionPrompt.SetText("Nexus Gateway",
                                                                          "Select Destination Gateway On Map");
                }

			}else{
                Manager<UIManager>.Instance.interactionPrompt.SetText("Nexus Gateway", 
					"Press 'X' to Set Nexus Destination");
			}
		}
	}
}
