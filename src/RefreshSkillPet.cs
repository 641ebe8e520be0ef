/*
 * Keeps the player's owned and equipped pets and skills in lists copied from UserManager, and
 * equips one more when a slot is free. Each add writes the full equipped list to the "user" row
 * with id 1 as a comma-joined string. Start loads both lists and then applies pet bonuses, because
 * PetInformation reads usingPets and needs it filled. AddtPet and AddSkill reload from UserManager
 * before they check anything, so each call starts from stored data and not from earlier in-memory
 * additions. With no id given, they equip the first owned entry that is not equipped and drop its
 * card from the change panel.
 */
using UnityEngine;
using Yishimu;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class RefreshSkillPet : SingleTonMono<RefreshSkillPet>
{
    /// <summary>
    /// Scratch string shared by AddtPet and AddSkill. It is set to null before each build, and null
    /// plus a number gives the number's text, so usingPets [0, 3] becomes "0,3".
    /// </summary>
    private string joinedIds;

    public GameObject petParents;
    public GameObject skillParents;

    /// <summary>
    /// Ids of every owned skill, copied from UserManager.skillList by GetSkillList.
    /// </summary>
    [HideInInspector]
    public List<int> skills = new List<int>();
    [HideInInspector]
    public List<int> pets = new List<int>();
    /// <summary>
    /// MMid of each entry in vo.skill, that is, the equipped skill ids in stored order.
    /// </summary>
    [HideInInspector]
    public List<int> usingSkills = new List<int>();
    [HideInInspector]
    public List<int> usingPets = new List<int>();
    [HideInInspector]
    List<int> changePet = new List<int>();
    [HideInInspector]
    List<int> changeSkill = new List<int>();
    /// <summary>
    /// While true, AddtPet only removes the chosen id from petChangePanel and leaves the card
    /// objects under petParents alone.
    /// </summary>
    [HideInInspector]
    public bool petFrist = true;
    [HideInInspector]
    public bool skillFrist = true;

    [HideInInspector]
    public bool userFrist = true;

    public List<int> petChangePanel = new List<int>(); 
    public List<int> skillChangePanel = new List<int>();


	// Use this for initialization
	private void Start ()
    {
        GetSkillList();
        GetPetList();
        PetInformation();

    }

    /// <summary>
    /// Refreshes UserManager's skill and user data before copying. Clearing both lists first keeps
    /// repeated calls from adding duplicates.
    /// </summary>
    public void GetSkillList()
    {
        SingleTon<UserManager>.Instance.InitSkillData();
        SingleTon<UserManager>.Instance.InitUserData();

        skills.Clear();
        usingSkills.Clear();

        foreach (int skillID in SingleTon<UserManager>.Instance.skillList)
        {
            skills.Add(skillID);
        }

        foreach (MovementsCon skillData in SingleTon<UserManager>.Instance.vo.skill)
        {
            usingSkills.Add(skillData.MMid);
        }

    }

    /// <summary>
    /// Zeroes the four MovementsForm bonuses and then adds one bonus per equipped pet id, so the
    /// bonuses stack. For example, usingPets [0, 4] gives petExtraExp 0.10 and petAttackRatio 0.05.
    /// Contains makes a repeated id count once.
    /// </summary>
    public void PetInformation()
    {
        SingleTon<MovementsForm>.Instance.petExtraElimLength = 0;
        SingleTon<MovementsForm>.Instance.petAttackRatio = 0.0f;
        SingleTon<MovementsForm>.Instance.petExtraMoney = 0.0f;
        SingleTon<MovementsForm>.Instance.petExtraExp = 0.0f;

        if(usingPets.Contains(0))
        {
            SingleTon<MovementsForm>.Instance.petExtraExp += 0.05f;
        }

        if(usingPets.Contains(1))
        {
            SingleTon<MovementsForm>.Instance.petExtraMoney += 0.05f;
        }

        if(usingPets.Contains(2))
        {
            SingleTon<MovementsForm>.Instance.petExtraElimLength += 1;
        }

        if(usingPets.Contains(3))
        {
            SingleTon<MovementsForm>.Instance.petAttackRatio += 0.02f;
        }

        if(usingPets.Contains(4))
        {
            SingleTon<MovementsForm>.Instance.petAttackRatio += 0.05f;
            SingleTon<MovementsForm>.Instance.petExtraExp += 0.05f;
        }

        if(usingPets.Contains(5))
        {
            SingleTon<MovementsForm>.Instance.petExtraElimLength += 1;
            SingleTon<MovementsForm>.Instance.petExtraMoney += 0.05f;
        }

    }

    /// <summary>
    /// Same refresh-then-copy pattern as GetSkillList. Equipped ids come from vo.fightPets and
    /// owned ids from petList.
    /// </summary>
    public void GetPetList()
    {
        SingleTon<UserManager>.Instance.InitUserData();
        SingleTon<UserManager>.Instance.InitPetData();

        pets.Clear();
        usingPets.Clear();

        foreach(int petID in SingleTon<UserManager>.Instance.vo.fightPets)
        {
            usingPets.Add(petID);
        }

        foreach (int petID in SingleTon<UserManager>.Instance.petList)
        {
            pets.Add(petID);
        }
    }

    // Update is called once per frame
    private void Update ()
    {
        
	}

    public void AddtPet(int id = -1)
    {
        GetPetList();

        // Proceeds only when the equipped count is below the slot count for the player's level and
        // more pets are owned than equipped. For example, petgird 3 with 2 equipped and 4 owned
        // passes.
        if(usingPets.Count < SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].petgird && (pets.Count > usingPets.Count))
        {

            joinedIds = null;

            // A given id is appended as is. It is not checked against pets or usingPets.
            if(id != -1)
            {
                usingPets.Add(id);
            }
            else
            {
                changePet.Clear();
                for (int i = 0; i < pets.Count; i++)
                {
                    if (!usingPets.Contains(pets[i]))
                    {
                        changePet.Add(pets[i]);
                    }
                }

                // Takes the first owned pet, in petList order, that is not yet equipped.
                usingPets.Add(changePet[0]);

                // The chosen pet leaves the spare list whenever it is on it, and its card once the
                // change panel has built the cards; the list index is used as the child index, so
                // petChangePanel must stay in the same order as petParents' children.
                if (petChangePanel.Contains(changePet[0]))
                {
                    int destroyIndex = petChangePanel.IndexOf(changePet[0]);
                    petChangePanel.Remove(changePet[0]);
                    if (!petFrist) Destroy(petParents.transform.GetChild(destroyIndex).gameObject);
                }
            }


            // Builds joinedIds from the whole updated list, so the stored column is replaced and
            // not appended to.
            for(int i = 0;i < usingPets.Count;i ++)
            {
                if(i == 0)
                {
                    joinedIds += usingPets[i];
                }
                else
                {
                    joinedIds += "," + usingPets[i];
                }
            }
                
            SingleTon<DBManager>.Instance.db.UpdateValues
                (
                    "user",
                    new string[] { "fightPets" },
                    new string[] { joinedIds },
                    "id",
                    "=",
                    "1"
                    );

            // Recomputes the bonuses so the new pet takes effect at once. AddSkill has no matching
            // step.
            PetInformation();
        }
    }

    public void AddSkill(int id = -1)
    {
        GetSkillList();

        // Same gate as AddtPet, using the level's skillgrid slot count.
        if (usingSkills.Count < SingleTon<JsonDataManager>.Instance.playerList[SingleTon<UserManager>.Instance.vo.level].skillgrid && (skills.Count > usingSkills.Count))
        {

            joinedIds = null;

            if (id != -1)
            {
                usingSkills.Add(id);
            }
            else
            {
                changeSkill.Clear();

                for (int i = 0; i < skills.Count; i++)
                {
                    if (!usingSkills.Contains(skills[i]))
                    {
                        changeSkill.Add(skills[i]);
                    }
                }

                // Takes the first owned skill, in skillList order, that is not yet equipped.
                usingSkills.Add(changeSkill[0]);

                // The skill leaves the spare list whenever it is on it (UserPanel.ShowList fills it
                // before any card is built), and its card once the cards are built;
                // skillChangePanel indices must line up with skillParents' children for this
                // removal to hit the right object.
                if (skillChangePanel.Contains(changeSkill[0]))
                {
                    int destroyIndex = skillChangePanel.IndexOf(changeSkill[0]);
                    skillChangePanel.Remove(changeSkill[0]);
                    if (!skillFrist) Destroy(skillParents.transform.GetChild(destroyIndex).gameObject);
                }
            }
                

            for (int i = 0; i < usingSkills.Count; i++)
            {
                if (i == 0)
                {
                    joinedIds += usingSkills[i];
                }
                else
                {
                    joinedIds += "," + usingSkills[i];
                }
            }
            // Writes the joined ids to the skillID column of user row 1.
            SingleTon<DBManager>.Instance.db.UpdateValues
                (
                    "user",
                    new string[] { "skillID" },
                    new string[] { joinedIds },
                    "id",
                    "=",
                    "1"
                    );
        }
    }

}
