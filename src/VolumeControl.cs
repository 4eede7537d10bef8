/*
 * Binds one slider and one mute toggle to a single audio channel held by PlayerManager.Instance,
 * chosen through syncVolumeType. OnEnable initialises the manager, attaches listeners, then copies
 * the stored volume and mute state into the widgets. OnDisable strips those listeners again. The
 * slider works in its own 0..maxValue range, while the manager holds a fraction. Moving the slider
 * unmutes the channel. updateDesign restyles the labels, toggle colours, handle direction, handle
 * sprite and tinted images from the current mute state.
 */
using UnityEngine;
using UnityEngine.UI;

public class VolumeControl : MonoBehaviour
{
	#region declaration
	/// <summary>
	/// Neglect has no case in the four accessors, so with it selected, any accessor throws
	/// NotImplementedException.
	/// </summary>
	private enum VolumeType
	{
		Bgm,
		Se,
		Voice,
		Neglect
	}
	[SerializeField]
	private VolumeType syncVolumeType;

	[SerializeField]
	private Sprite handleImageNormal;
	[SerializeField]
	private Sprite handleImageMute;

	[Space]
	[SerializeField]
	private Slider volumeSlider;
	[SerializeField]
	private Toggle muteToggle;
	[SerializeField]
	private Text onLabel;
	[SerializeField]
	private Text offLabel;

	[SerializeField]
	private RectTransform toggleHandle;

	[SerializeField]
	private Image[] colorSyncImage;

	[Space]
	readonly private Color backgroundColorNormal = new Color32(255, 77, 145, 255);
	private readonly Color backgroundColorMute = new Color32(67, 152, 51, 255);
	private readonly Color fillColorMute = new Color32(132, 129, 132, 255);
	/// <summary>
	/// The mouse-over colours repeat the background colours at alpha 208 of 255, so they are partly
	/// transparent.
	/// </summary>
	private readonly Color mouseoverColorNomal = new Color32(255, 77, 145, 208);
	private readonly Color mouseoverColorMute = new Color32(67, 152, 51, 208);
	#endregion declaration

	#region function
	private void Awake()
	{

	}

	// Use this for initialization
	private void Start()
	{

	}

	// Update is called once per frame
	private void Update()
	{

	}

	private void FixedUpdate()
	{

	}

	private void LateUpdate()
	{

	}

	private void OnEnable()
	{
		// Without a manager, no listeners are attached and the widgets keep their scene values.
		if (PlayerManager.Instance == null)
		{
			return;
		}
		PlayerManager.Instance.Initialize();
		if (volumeSlider)
		{
			// The listener is attached before the slider is seeded below, so seeding can fire it
			// and clear the toggle; the toggle is restored from the stored mute state afterwards.
			volumeSlider.onValueChanged.AddListener
			(
				(value) =>
				{
					// With a maxValue of 100 and a slider value of 40, the manager stores 0.4.
					this.setVolumeValue(value / volumeSlider.maxValue);
					if (muteToggle)
					{
						muteToggle.isOn = false;
					}
				}
			);

			// This is the inverse mapping: a stored 0.4 times a maxValue of 100 gives 40.
			volumeSlider.value = this.getVolumeValue() * volumeSlider.maxValue;
		}

		if (muteToggle)
		{
			muteToggle.onValueChanged.AddListener
			(
				(value) =>
				{
					this.setMuteValue(value);
					this.updateDesign();
				}
			);

			// If this changes isOn, the listener above writes the same value back and refreshes
			// the design.
			muteToggle.isOn = this.getMuteValue();
		}

		// Called explicitly because assigning isOn its current value raises no event, and so would
		// not restyle.
		this.updateDesign();
	}

	private void OnDisable()
	{
		// OnEnable adds the listeners again.
		if (volumeSlider)
		{
			// RemoveAllListeners clears the listeners added from script, but leaves those set up
			// in the Inspector.
			volumeSlider.onValueChanged.RemoveAllListeners();
		}
		if (muteToggle)
		{
			muteToggle.onValueChanged.RemoveAllListeners();
		}
	}

	///<summary>
	///デザイン更新
	///</summary>
	private void updateDesign()
	{
		var mute = this.getMuteValue();

		// Unlike the other widgets, onLabel and offLabel have no null check, so both must be
		// assigned.
		onLabel.gameObject.SetActive(!mute);
		offLabel.gameObject.SetActive(mute);

		if (muteToggle)
		{
			var colors = muteToggle.colors;

			colors.normalColor = mute ? this.backgroundColorMute : this.backgroundColorNormal;
			colors.highlightedColor = mute ? this.mouseoverColorMute : this.mouseoverColorNomal;
			// Pressing shows the same colour as mouse-over.
			colors.pressedColor = colors.highlightedColor;

			muteToggle.colors = colors;
		}

		if (toggleHandle != null)
		{
			// A negative x scale mirrors the handle horizontally while muted.
			toggleHandle.localScale = new Vector3(mute ? -1.0f : 1.0f, 1.0f, 1.0f);
		}

		if (volumeSlider)
		{
			volumeSlider.handleRect.GetComponent<Image>().sprite = mute ? this.handleImageMute : this.handleImageNormal;
		}

		if (this.colorSyncImage != null)
		{
			foreach (var image in this.colorSyncImage)
			{
				if (image.IsCorrectType<Image>())
				{
					// Muted images turn grey, and unmuted ones take the same pink as the toggle
					// background.
					image.color = mute ? this.fillColorMute : this.backgroundColorNormal;
				}
			}
		}
	}
	#region from PlayerManager

	/// <summary>
	/// The four accessors below each route to the BGM, effect or voice member chosen by
	/// syncVolumeType.
	/// </summary>
	private float getVolumeValue()
	{
		switch (syncVolumeType)
		{
			case VolumeType.Bgm:
				return PlayerManager.Instance.BgmVolume;
			case VolumeType.Se:
				return PlayerManager.Instance.EffectVolume;
			case VolumeType.Voice:
				return PlayerManager.Instance.VoiceVolume;
			default:
				throw new System.NotImplementedException();
		}
	}

	private void setVolumeValue(float value)
	{
		switch (syncVolumeType)
		{
			case VolumeType.Bgm:
				PlayerManager.Instance.BgmVolume = value;
				break;
			case VolumeType.Se:
				PlayerManager.Instance.EffectVolume = value;
				break;
			case VolumeType.Voice:
				PlayerManager.Instance.VoiceVolume = value;
				break;
			default:
				throw new System.NotImplementedException();
		}
	}

	private bool getMuteValue()
	{
		switch (syncVolumeType)
		{
			case VolumeType.Bgm:
				return PlayerManager.Instance.BgmMute;
			case VolumeType.Se:
				return PlayerManager.Instance.EffectMute;
			case VolumeType.Voice:
				return PlayerManager.Instance.VoiceMute;
			default:
				throw new System.NotImplementedException();
		}
	}

	private void setMuteValue(bool value)
	{
		switch (syncVolumeType)
		{
			case VolumeType.Bgm:
				PlayerManager.Instance.BgmMute = value;
				break;
			case VolumeType.Se:
				PlayerManager.Instance.EffectMute = value;
				break;
			case VolumeType.Voice:
				PlayerManager.Instance.VoiceMute = value;
				break;
			default:
				throw new System.NotImplementedException();
		}
	}
	#endregion from PlayerManager

	#endregion function
}
