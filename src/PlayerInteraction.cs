using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Audio;

//for health change
[System.Serializable]
public class UnityEventFloat : UnityEngine.Events.UnityEvent<float>{}

//auxillary gameplay mechanics of the player
//health, pickups, weapons, ammo
public class PlayerInteraction : MonoBehaviour
{
    [SerializeField]
    float maxHP;            //max health of player
    [SerializeField]
    UnityEngine.Events.UnityEvent die;  //on death style event

    [SerializeField]
    UnityEventFloat changeHealth; //on health change event - update UI

    [SerializeField]
    AudioClip damageSound;  //sound for taking damage
    [SerializeField]
    AudioClip deathSound;   //sound on death

    [SerializeField]
    GameObject[] weapons; //gameobject references to available weapons

    AudioSource aSource;
    InputMaster controls;

    int currWeapon;     //current weapon index
    float currHP;       //current hp

    /// <summary>
    /// Indexed in step with weapons; the scroll loop only ends on a true entry, so the current
    /// weapon's slot should stay true.
    /// </summary>
    [SerializeField]
    bool[] avaiableWeapons; //for what weapons are available 
    int lastWeaponIndex = 0; //remember last weapon for switching

    private bool alive = true;

    void Awake()
    {
        controls = new InputMaster();

        //switch weapon listeners
        controls.StandardPlayer.ScrollWeapon.performed += ctx => SwitchWeaponWheel(ctx.ReadValue<float>());
        controls.StandardPlayer.LastWeapon.performed += _ => SwitchToLastWeapon();
    }

    // Start is called before the first frame update
    void Start()
    {
        currHP = maxHP;
        aSource = GetComponent<AudioSource>();
        currWeapon = 0;
    }

    //add a damage taken to player health
    public void TakeDamage(float amount)
    {
        // Zero or negative amounts are ignored, so this never heals.
        if(amount > 0)
        {
            print("took some damage" + amount);
            currHP -= amount;
            //if player is dead - end game
            if(currHP <= 0)
                Die();
            //else play sound and update health
            else
            {
                aSource.PlayOneShot(damageSound);                            
                changeHealth.Invoke(currHP);
            }
        }
        
    }

    //for when player dies
    void Die()
    {
        if(alive) //prevent stacking or odd albeit unlikely edge cases
        {
            //disable current weapon & scripts
            weapons[currWeapon].GetComponent<BaseWeapon>().OnDisable();
            weapons[currWeapon].SetActive(false);

            //turn off input
            controls.Disable();
            // Calling these directly turns off their input while the components themselves stay
            // enabled.
            GetComponent<PlayerMovement>().OnDisable();
            GetComponent<PlayerLook>().OnDisable();
            //sound
            aSource.PlayOneShot(deathSound);
            //invoke death events
            die.Invoke();
            //set alive false for edge cases
            alive = false;
        }
        
    }

    //switch back and forth between last weapon and the one before that
    void SwitchToLastWeapon()
    {
        //do the switch
        int temp = currWeapon;
        // EquipWeapon records the old weapon too; the assignment below also covers the case where
        // nothing switches. With current 2 and last 0, this equips 0 and sets last to 2, so
        // pressing again toggles back.
        EquipWeapon(lastWeaponIndex);
        lastWeaponIndex = temp;
    }

    //scroll through the weapons (where le gun :)
    void SwitchWeaponWheel(float value)
    {
        // Steps one slot with wrap-around, skipping unavailable weapons: with 3 weapons, scrolling
        // up from 2 lands on 0. A value of 0 counts as scrolling down.
        int newWeapon = currWeapon;
        do
        {
            //switch in the direction commanded
            if(value > 0)
            {   
                                         
                if(++newWeapon >= weapons.Length)
                {
                    newWeapon = 0;
                }
            }
            else{ 
                if(--newWeapon < 0)
                {
                     newWeapon = weapons.Length - 1;
                }
            }

        }
        while(!avaiableWeapons[newWeapon]);//loop while switching to an unavailable weapon
        EquipWeapon(newWeapon);
    }

    //does the actual switching
    void EquipWeapon(int index)
    {
        //check so that a weapon can be re-equipped - ex for ammo pickup
        if(currWeapon != index)
        {
            //turn off old weapon
            weapons[currWeapon].SetActive(false);
            //turn on new weapon
            weapons[index].SetActive(true);
            //record last weapon
            lastWeaponIndex = currWeapon;
            //record current weapon
            currWeapon = index;
        }
    }

    //heal player then invoke health change event
    private bool Heal(int amount)
    {
        // At full health the heal is refused, so the health pickup reports failure.
        if(currHP == maxHP)
            return false;
        // The lower bound is currHP, so healing never lowers health: 85 of 100 plus 30 gives 100.
        currHP = Mathf.Clamp(currHP + amount, currHP, maxHP);  
        changeHealth.Invoke(currHP);      
        return true;
    }

    //refill ammo for all held weapons at a time(amount for a particular weapon can vary based on ammochange function)
    void RefillAmmoAll(float multiplier)
    {
        foreach(var weapon in weapons){
            weapon.GetComponent<BaseWeapon>().GetAmmo(multiplier);
        }
    }

    //switch on what type of pickup and deal with what it does
    //boolean return type records whether pickup succeeded or not based on condition - ex heal at full hp
    public bool Pickup(PickupType type, int pickupID, AudioClip pickupSound)
    {
        switch(type)
        {
            //add weapon to available list, equip weapon
            case PickupType.weapon:
                // pickupID indexes both weapons and avaiableWeapons; an already held weapon is
                // simply equipped.
                avaiableWeapons[pickupID] = true;
                EquipWeapon(pickupID);
                break;
            case PickupType.health:
                //if healed - make health update event
                if(!Heal(30))
                    return false;
                break;
            case PickupType.ammo:
                //increase ammo for all weapons
                RefillAmmoAll(1.0f);
                break;
        }
        //play pickup sound and return success
        aSource.PlayOneShot(pickupSound);
        // Every case but a refused heal counts as success and plays the sound.
        return true;
    }
    
    void OnEnable()
    {
        controls.Enable();
    }
    void OnDisable()
    {
        controls.Disable();
    }

    //pause stuff as well as scripts that don't by default
    //called via pause/resume event in HUD Controller
    public void OnPause(){
        // Only the current weapon is paused; switching is blocked while paused because controls
        // are off, so OnResume re-enables the same weapon.
        weapons[currWeapon].GetComponent<BaseWeapon>().OnDisable();
        controls.Disable();
    }

    public void OnResume(){
        weapons[currWeapon].GetComponent<BaseWeapon>().OnEnable();
        controls.Enable();
    }
    
}
