/*
 * Drives one ability button in battle. Start finds the child widgets and hooks click, drag and
 * energy-change handlers, then UpdateView loads the ability and its upgrade values by the
 * GameObject's name. A plain ability applies on click, while an area ability spawns an aiming
 * pointer on drag and passes it _onAbilityUsed as its callback. Using an ability spends energy and
 * starts a cooldown that Update counts down, and _updateState sets the enabled look from unlock
 * state, cooldown and energy.
 */
using UnityEngine;
using Core;
using Game;
using GameData;
using ttCore;

public class AbilityItem : ControlPlacement
{
    /// <summary>
    /// Holds the texture until the icon widget is found; the texture property uses it only while
    /// _image is null, and Start copies it into the widget.
    /// </summary>
    [SerializeField] Texture mTexture;

    UIImageButton _button;
    UILabel _label;
    UISprite _progress;
    UITexture _image;

    UISprite _imageOn;
    UISprite _imageOff;

    AbilityData _data;
    GameData.Upgrades.UpgradedData _uData;
    bool _isUnlocked;

    /// <summary>
    /// A negative value means ready; a positive value is the remaining cooldown in GameTime
    /// seconds.
    /// </summary>
    float _cooldownTimer = -1;

    protected override ControlPlacement.CreateFlags createFlags
    {
        // int.MaxValue - 1 sets every bit except the lowest, so every create flag but the first is
        // requested.
        get { return (CreateFlags)(int.MaxValue - 1); }
    }

    public Texture texture
    {
        get
        {
            return _image != null ? _image.mainTexture : mTexture;
        }
        set
        {
            if (_image != null)
                _image.mainTexture = value;
            else
                mTexture = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        _button = obj.GetComponent<UIImageButton>();

        _imageOn = obj.GetComponent<UISprite>("pReady");
        _imageOff = obj.GetComponent<UISprite>("pInactive");
        _label = obj.GetComponent<UILabel>("Label");
        _image = obj.GetComponent<UITexture>("icon");
        _progress = obj.GetComponent<UISprite>("progress");
        
        if (_image != null)
        {
            _image.mainTexture = mTexture;
            _image.setWidgetRes(90, 90, 0);
        }


        onClick += _onAbilityClick;
        onDragStart += _onDragStart;
        
        if (PlayerBase.S != null)
        {
            PlayerBase.S.onEnergyChanged += delegate
            {
                _updateState();
            };
        }
        
        UpdateView();
    }

    public void UpdateView()
    {
        var battleProfile = GameManager.battleProfile;
        if (battleProfile == null)
            return;

        // The ability data is looked up by this GameObject's name, so the object must be named
        // after its ability entry.
        _data = Data.get<AbilityData>(name, DataType.Ability);
        _uData = battleProfile.getUpgradedData(_data);

        _isUnlocked = battleProfile.itemIsUnlocked(_data);

        _label.text = _uData.energy.ToString();

        _updateState();
    }

    bool _canUsed
    {
        get
        {
            var pb = PlayerBase.S;
            // Example: unlocked, timer -1 and 40 energy against a cost of 30 gives true; any
            // running cooldown gives false.
            return pb != null && _isUnlocked && _cooldownTimer < 0 && pb.curEnergy >= _uData.energy;
        }
    }

    void _onAbilityUsed(AbilityData data, GameData.Upgrades.UpgradedData uData)
    {
        Debug.Log("Ability USED: " + name);
        var m = GameWorld.S.modifiers;
        if(m.actionCooldown > 0)
            _cooldownTimer = Mathf.Max(0.01f, data.cooldown * m.actionCooldown);
        else
            _cooldownTimer = Mathf.Max(0.01f, data.cooldown);
        _progress.fillAmount = 1;

        PlayerBase.S.spentEnergy(uData.energy);

        GameWorld.S.doOnAbilityUsed(data);
        _updateState();
    }
	
	void _onAbilityClick(ControlPlacement place)
    {
        if (!_canUsed)
            return;

        Debug.Log("Ability: " + name);

        var areaData = _data as AreaAbilityData;
        // Area abilities do nothing on click because they go through the drag path in
        // _onDragStart.
        if (areaData == null)
        {
            var applier = _data.createApplier<IAbilityApplier>();
            applier.apply(_data, _uData);
            _onAbilityUsed(_data, _uData);
        }
    }

    void _onDragStart(ControlPlacement place)
    {
        if (!_canUsed)
            return;

        var areaData = _data as AreaAbilityData;
        if (areaData == null)
            return;

        Debug.Log("Ability DRAG start: " + name);

        // The aim object is taken from the world pool by the area data's view and placed under the
        // world transform; the pointer then applies the ability and calls _onAbilityUsed when it
        // is used.
        var aimObj = GameWorld.S.pool.lockObj("target_aim/"+areaData.view);
        GameWorld.S.transform.addChildResetPRS(aimObj);

        var pointer = aimObj.GetExistingComponent<TargetPointer>();

        var applier = _data.createApplier<IAreaAbilityApplier>();

        pointer.init(applier, areaData, _uData, _onAbilityUsed);
    }
	
	void _updateState()
    {
        bool isOn = _canUsed;
        if (_button != null)
            _button.isEnabled = isOn;
        if(_imageOn != null)
            _imageOn.gameObject.SetActive(isOn);
        if(_imageOff != null)
            _imageOff.gameObject.SetActive(!isOn);

        if (isOn)
        {
            _progress.gameObject.SetActive(false);
            _image.color = Color.white;
        }
        else
        {
            // While the ability is unusable, the progress sprite shows only during a cooldown, so
            // a locked or unaffordable ability is just dimmed.
            _progress.gameObject.SetActive(_cooldownTimer > 0);
            _image.color = new Color(.5f, .5f, .5f, .75f);
        }
    }

    void Update()
    {
        if (!Application.isPlaying)
            return;

        if (_cooldownTimer > 0)
        {
            _cooldownTimer -= GameTime.deltaTime;
            if (_cooldownTimer <= 0)
            {
                _cooldownTimer = -1;
                _progress.fillAmount = 0;
                _updateState();
            }
            else
            {
                var m = GameWorld.S.modifiers;
                float newLength = 0f;
                if (m.actionCooldown > 0)
                    newLength = Mathf.Max(0.01f, _data.cooldown * m.actionCooldown);
                else
                    newLength = Mathf.Max(0.01f, _data.cooldown);
                // The length is recomputed every frame so that a modifier change takes effect
                // mid-cooldown. The timer is clamped to it, and the fill is the remaining
                // fraction: 2.5 left of 5 gives 0.5.
                _cooldownTimer = Mathf.Min(_cooldownTimer, newLength);
                _progress.fillAmount = Mathf.Clamp01(_cooldownTimer / newLength);
            }
        }
    }
}
