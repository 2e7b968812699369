/*
 * Draws an immediate-mode debug panel with three toggles at the bottom-left corner. The Roub
 * toggle shows the player's stats with level and potion buttons, Petticle equips petticles into
 * seven slots, and Monster edits the leader and mob list of an assigned spawn trigger. Each toggle
 * is drawn only while the other two are off, so at most one panel is visible. Petticle columns
 * keep their scroll offsets in a seven-entry list that Awake fills before any drawing happens.
 * Buttons act directly on the shared PartyManager, PetticleManager and MobsManager singletons.
 */
using UnityEngine;
using System.Collections.Generic;
using Alriria.Core;

public class BattleViewer : MonoBehaviour
{
    /// <summary>
    /// Panel flags, written back from the toggles each OnGUI pass; at most one is true while the
    /// toggles are used.
    /// </summary>
    public bool roubView;
    public bool petticleView;
    public bool monsterView;

    public MonsterSpawnTrigger monsterSpawnTrigger;
    /// <summary>
    /// Catalogue of monsters offered as "Add" buttons in the monster panel.
    /// </summary>
    public List<MonsterCreature> mobsList;
    /// <summary>
    /// Potions handed out by "Equip all Potion", in list order.
    /// </summary>
    public List<PotionItem> potionList;

    /// <summary>
    /// One scroll offset per petticle column, indexed 0 to 6.
    /// </summary>
    List<Vector2> petScrollPos;
    /// <summary>
    /// Scroll offset of the monster catalogue list.
    /// </summary>
    Vector2 mobsScroolView;

    /// <summary>
    /// Must fill all seven offsets, because LoadPetticleView reads and writes indexes up to 6 and
    /// would throw on a shorter list.
    /// </summary>
    void Awake()
    {
        petScrollPos = new List<Vector2>();
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);
        petScrollPos.Add(Vector2.zero);

        mobsScroolView = Vector2.zero;
    }	

    /// <summary>
    /// OnGUI can run several times per frame, so every button and label below is rebuilt on each
    /// pass.
    /// </summary>
    void OnGUI()
    {
        // Roub's toggle is hidden while either other panel is on; for example, with Petticle on,
        // only the Petticle toggle remains and must be unchecked first.
        if (!petticleView && !monsterView)
        {
            // The assignment inside the condition stores the toggle's new state; the three toggles
            // sit 30 pixels apart, above the bottom edge.
            if (roubView = GUI.Toggle(new Rect(10, Screen.height - 80, 80, 20), roubView, "Roub"))
            {
                GUILayout.BeginVertical("box");
                LoadRoubView();
                GUILayout.EndVertical();
            }
        }


        if (!roubView && !monsterView)
        {
            if (petticleView = GUI.Toggle(new Rect(10, Screen.height - 50, 80, 20), petticleView, "Petticle"))
            {
                GUILayout.BeginVertical("box");
                LoadPetticleView();
                GUILayout.EndVertical();
            }
        }

        if (!roubView && !petticleView)
        {
            if (monsterView = GUI.Toggle(new Rect(10, Screen.height - 20, 80, 20), monsterView, "Monster"))
            {
                GUILayout.BeginVertical("box");
                LoadMonsterView();
                GUILayout.EndVertical();
            }
        }
    }

    void LoadRoubView()
    {
        // Stats are read once per pass, so labels show values as they were at draw time.
        PlayerCreatureModel rb = Singleton<PartyManager>.shared().GetRoubStatistic();

        GUILayout.Label("\n\n");
        GUILayout.Label("Level:" + rb.Level);
 
        GUILayout.BeginHorizontal();

        if (GUILayout.Button("Level Up"))
        {
            GameHelper.LevelUp();
        }
        if (GUILayout.Button("Level Down"))
        {
            GameHelper.LevelDown();
        }

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        // Fills potion slots 0 to 4 with the first five potions of potionList, each stacked to 99;
        // for example, a list of three potions fills slots 0, 1 and 2 and leaves 3 and 4
        // untouched.
        if (GUILayout.Button("Equip all Potion"))
        {
            int i = 0;
            foreach (PotionItem item in potionList)
            {
                if (i >= 5)
                    break;


                InventoryItem inventory = new InventoryItem(item, 99);
                // The post-increment uses the current slot index, then advances it for the next
                // potion.
                Singleton<PartyManager>.shared().GetRoubStatistic().SetPotionAtIndex(i++, inventory);
            }
        }

        GUILayout.EndHorizontal();

        GUILayout.Label("\n>> Statistic:");
        GUILayout.Label("HP: " + rb.Hp + "/" + rb.MaxHp);
        GUILayout.Label("Attack: " + rb.Attack);
        GUILayout.Label("Defencse: " + rb.Defense);
        GUILayout.Label("Accuracy: " + rb.Accuracy);
        GUILayout.Label("Speed: " + rb.Speed);
        GUILayout.Label("Crit: " + rb.CriticalChances);
        GUILayout.Label("Dodge: " + rb.DodgeChances);
    }

    void LoadPetticleView()
    {
        // Fixed 700 by 450 area anchored at the screen's top-left corner.
        GUILayout.BeginArea(new Rect(0, 0, 700, 450));

        GUILayout.BeginHorizontal();

        #region Content Col 1 - Active 1

        GUILayout.BeginVertical();
        GUILayout.Label("Active 1 ");

        // Scroll and equip indexes differ per column: Active 1 uses scroll 0 and slot 0, Active 2
        // scroll 1 and slot 2, Active 3 scroll 2 and slot 4, Support 1 scroll 4 and slot 1,
        // Support 2 scroll 5 and slot 3, Support 3 scroll 6 and slot 5, and Passive scroll 3 and
        // slot 6.
        petScrollPos[0] = GUILayout.BeginScrollView(petScrollPos[0]);

        // Every column lists the full petticle collection, and clicking an entry equips it into
        // that column's slot.
        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("A 1 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(0, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();


        #endregion

        #region COntent Col 2 - Active 2

        GUILayout.BeginVertical();
        GUILayout.Label("Active 2 ");

        petScrollPos[1] = GUILayout.BeginScrollView(petScrollPos[1]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("A 2 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(2, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();

        #endregion

        #region Content Col 3 - ACtive 3

        GUILayout.BeginVertical();
        GUILayout.Label("Active 3 ");

        petScrollPos[2] = GUILayout.BeginScrollView(petScrollPos[2]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("A 3 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(4, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();

        #endregion

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        #region Content Col 1 - Suppor 1

        GUILayout.BeginVertical();
        GUILayout.Label("Support 1 ");

        petScrollPos[4] = GUILayout.BeginScrollView(petScrollPos[4]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("S 1 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(1, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();


        #endregion

        #region Content Col 2 - Support 2

        GUILayout.BeginVertical();
        GUILayout.Label("Support 2 ");

        petScrollPos[5] = GUILayout.BeginScrollView(petScrollPos[5]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("S 2 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(3, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();

        #endregion

        #region Content Col 3 - Support 3

        GUILayout.BeginVertical();
        GUILayout.Label("Support 3 ");

        petScrollPos[6] = GUILayout.BeginScrollView(petScrollPos[6]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("S 3 - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(5, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();

        #endregion

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();

        #region Content Col 1 - Passive

        GUILayout.BeginVertical();
        GUILayout.Label("Passive ");

        petScrollPos[3] = GUILayout.BeginScrollView(petScrollPos[3]);

        foreach (PetticleItem item in Singleton<PetticleManager>.shared().GetPetticles())
        {
            if (GUILayout.Button("P - " + item.GetPetticleName()))
            {
                Singleton<PetticleManager>.shared().EquipPetticle(6, item);
            }
        }

        GUILayout.EndScrollView();
        GUILayout.EndVertical();


        #endregion

        #region Content Col 2 - Action

        GUILayout.BeginVertical();
        GUILayout.Label("Actions");

        // Clearing and equipping are separate from SAVE; none of these buttons calls Save on its
        // own.
        if (GUILayout.Button("Remove All Petticle"))
        {
            Singleton<PetticleManager>.shared().ClearEquipPetticle();
        }

        if (GUILayout.Button("SAVE"))
        {
            Singleton<PetticleManager>.shared().Save();
        }

        GUILayout.EndVertical();

        #endregion

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    void LoadMonsterView()
    {
        // Without an assigned trigger, the panel stays empty apart from its toggle.
        if (monsterSpawnTrigger == null)
            return;

        GUILayout.Label("\n\n");

        GUILayout.BeginHorizontal();

        // Destroys every spawned child of the mobs container, then empties the trigger's leader
        // and follower list.
        if (GUILayout.Button("Clear Monster List"))
        {
            // Unity's Destroy takes effect after the current update, so the loop still visits
            // every child of the container.
            foreach (Transform t in SingletonMonoBehaviour<MobsManager>.shared().mobsContainer.transform)
            {
                Destroy(t.gameObject);
            }

            monsterSpawnTrigger.mobsLeader = null;
            monsterSpawnTrigger.mobsList.Clear();
        }

        // Removes spawned objects but keeps the configured leader and list, then calls SpawnLeader
        // on the trigger.
        if (GUILayout.Button("Spawn Monster"))
        {
            foreach (Transform t in SingletonMonoBehaviour<MobsManager>.shared().mobsContainer.transform)
            {
                Destroy(t.gameObject);
            }

            monsterSpawnTrigger.SpawnLeader();
        }

        GUILayout.EndHorizontal();

        mobsScroolView = GUILayout.BeginScrollView(mobsScroolView);
        GUILayout.BeginVertical();
        // Each catalogue entry is passed to AddMonster, which decides whether it becomes leader or
        // follower.
        foreach (MonsterCreature mobs in mobsList)
        {
            if (GUILayout.Button("Add " + mobs.GetCreatureName()))
            {
                AddMonster(mobs);
            }
        }

        GUILayout.EndVertical();
        GUILayout.EndScrollView();

        GUILayout.Label("\n>> Mobs: ");
        // The leader line is skipped until AddMonster has set a leader.
        if (monsterSpawnTrigger.mobsLeader != null)
        {
            GUILayout.Label("Leader: " + monsterSpawnTrigger.mobsLeader.GetCreatureName());
        }
        // Lists the trigger's current followers by creature name.
        foreach (MobsWithSpawnRate mobs in monsterSpawnTrigger.mobsList)
        {
            GUILayout.Label("--: " + mobs.soCreature.GetCreatureName());
        }


    }

    /// <summary>
    /// The first monster added becomes leader, the next two fill the follower list, and each later
    /// one overwrites index 1; adding A, B, C and then D gives leader A and followers [B, D].
    /// </summary>
    void AddMonster(MonsterCreature mobs)
    {
        if (monsterSpawnTrigger == null)
            return;

        if (monsterSpawnTrigger.mobsLeader == null)
        {
            monsterSpawnTrigger.mobsLeader = mobs;
        }
        else
        {
            // Only soCreature is set; every other field of the entry keeps its default value.
            MobsWithSpawnRate newMobs = new MobsWithSpawnRate();
            newMobs.soCreature = mobs;

            if (monsterSpawnTrigger.mobsList.Count < 2)
            {
                monsterSpawnTrigger.mobsList.Add(newMobs);
            }
            else
            {
                monsterSpawnTrigger.mobsList[1] = newMobs;
            }
        }
    }
}
