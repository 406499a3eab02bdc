/*
 * Stores the player's cars, per-car tuning, wheels, bonuses and inventory counts in the shared
 * PrefsJSON tree. The nested static classes group methods over its "cars", "player", "bonus",
 * "inventory" and "others" sections. Tuning and wheel calls read "player"/"carId" on every call
 * and use it as the per-car key, so that id must be set before they reach the intended car. Every
 * write goes through PrefsJSON.Set, which persists at once. Purchases, upgrades and downgrades
 * also bump the "others"/"count_tuns" counter.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;






public class DB : MonoBehaviour
{
    public class Cars
    {
        /// <summary>
        /// Reads cars/&lt;id&gt;/buy, and a car with no entry reads as false.
        /// </summary>
        public static bool IsBuy(int idCar)
        {
            return PrefsJSON.GetBool("cars", idCar.ToString(), "buy");
        }

        /// <summary>
        /// Marks the car as bought and increments count_tuns; the return value is always true.
        /// </summary>
        public static bool Add(int idCar)
        {
            bool state = true;

            PrefsJSON.Set("cars", idCar.ToString(), "buy", "true");

           

            // The counter is read, incremented and written back as text; a missing entry reads as
            // 0, so the first purchase stores 1.
            PrefsJSON.Set("others", "count_tuns", (PrefsJSON.GetInt("others", "count_tuns") + 1).ToString());
          
            return state;
        }

        public static int GetId()
        {
            // Reads the same stored carId that the tuning methods use as a string key.
            return PrefsJSON.GetInt("player", "carId");
        }
    }


    public class Tuning
    {
        /// <summary>
        /// Raises one tuning level of the current car by one and records the highest level reached
        /// under the same name plus "_max".
        /// </summary>
        public static bool Upgrade(string nameTuning)
        {
            bool state = true;

            nameTuning = nameTuning.ToLower();

            // The stored level is clamped to 0..50 before the increment, so both a stored 50 and a
            // stored 70 become 51.
            int count = Mathf.Clamp(PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), nameTuning), 0, 50);

            count++;

            PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), nameTuning, count.ToString());

            // The max entry only grows: upgrading from 3 to 4 with a stored max of 6 leaves the
            // max at 6.
            if (count > PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), nameTuning + "_max"))
            {
                PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), nameTuning + "_max", count.ToString());
            }

            PrefsJSON.Set("others", "count_tuns", (PrefsJSON.GetInt("others", "count_tuns") + 1).ToString());

            return state;
        }

        /// <summary>
        /// Lowers the level by one and leaves the "_max" entry unchanged, but still increments
        /// count_tuns like an upgrade.
        /// </summary>
        public static bool BackUpgrade(string nameTuning)
        {
            bool state = true;

            nameTuning = nameTuning.ToLower();

            int count = Mathf.Clamp(PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), nameTuning), 0, 50);

            count--;

            PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), nameTuning, count.ToString());

            PrefsJSON.Set("others", "count_tuns", (PrefsJSON.GetInt("others", "count_tuns") + 1).ToString());

            return state;
        }

        /// <summary>
        /// Writes a raw value for the current car as its ToString text, skipping the count_tuns
        /// bump and "_max" tracking.
        /// </summary>
        public static bool Set(string nameTuning, float value)
        {
            bool state = true;

            nameTuning = nameTuning.ToLower();

            PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), nameTuning, value.ToString());

            return state;
        }

        public static bool SetString(string nameTuning, string value)
        {
            bool state = true;

            nameTuning = nameTuning.ToLower();

            PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), nameTuning, value.ToString());

            return state;
        }

        public static int Get(string nameTuning)
        {
            nameTuning = nameTuning.ToLower();

            // Reads are clamped to 0..800, a wider range than Upgrade's 0..50, so values written
            // by Set up to 800 read back unchanged.
            return Mathf.Clamp(PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), nameTuning), 0, 800);
        }

        public static string GetString(string nameTuning)
        {
            nameTuning = nameTuning.ToLower();

            return PrefsJSON.GetString("cars", PrefsJSON.GetString("player", "carId"), nameTuning);
        }

        public static int GetMax(string nameTuning)
        {
            nameTuning = nameTuning.ToLower();

            // Reads the recorded peak level, which reads as 0 if no upgrade has been made.
            return Mathf.Clamp(PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), nameTuning + "_max"), 0, 800);
        }




        /// <summary>
        /// Tracks which wheel ids the current car owns (wheel_&lt;id&gt; set to 1) and which one is
        /// selected (wheel_default).
        /// </summary>
        public class Wheel
        {
            public static bool Add(int id)
            {
                bool state = true;

                PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), "wheel_" + id, "1");

                PrefsJSON.Set("others", "count_tuns", (PrefsJSON.GetInt("others", "count_tuns") + 1).ToString());

                return state;
            }


            public static bool Select(int id)
            {
                bool state = true;

                // Stores the selection without checking whether the wheel is owned.
                PrefsJSON.Set("cars", PrefsJSON.GetString("player", "carId"), "wheel_default", id.ToString());

                return state;
            }

            public static int Get()
            {
                // An unset selection reads as 0, which is the wheel Get(int) treats as owned by
                // default.
                return PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), "wheel_default");
            }


            public static bool Get(int id)
            {
                bool state = false;

                // Id 0 counts as owned even with no entry, so every car has a default wheel.
                if (PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), "wheel_" + id) == 1 || id == 0)
                {
                    state = true;
                }

                return state;
            }

            public static Dictionary<int, bool> GetAll()
            {
                Dictionary<int, bool> stock = new Dictionary<int, bool>();

                // Only ids 0 through 29 are checked, and only owned ids are added, each mapped to
                // true. With wheel_3 = 1 stored, the result is {0: true, 3: true}.
                for (int i = 0; i < 30; i++)
                {
                    bool state = false;

                    if (PrefsJSON.GetInt("cars", PrefsJSON.GetString("player", "carId"), "wheel_" + i) == 1 || i == 0)
                    {
                        state = true;

                        stock.Add(i, state);
                    }
                }

                return stock;
            }
        }
    }

    /// <summary>
    /// Named bonus counters under "bonus", with names lowercased on write.
    /// </summary>
    public class Bonus
    {
        public static bool Consume(string nameBonus)
        {
            bool state = true;

            nameBonus = nameBonus.ToLower();

            // The count is clamped to 0..50 before the decrement, so a stored 80 becomes 49.
            int count = Mathf.Clamp(PrefsJSON.GetInt("bonus", nameBonus), 0, 50);

            count--;

            PrefsJSON.Set("bonus", nameBonus, count.ToString());

            return state;
        }

        public static int Get(string nameBonus)
        {
            // Returns the stored value without clamping.
            return PrefsJSON.GetInt("bonus", nameBonus.ToLower());
        }

        public static bool Add(string nameBonus, int count = 1)
        {
            bool state = true;

            nameBonus = nameBonus.ToLower();

            // The clamp applies only to the old count, so with 48 stored, Add(name, 5) writes 53.
            int countBonus = Mathf.Clamp(PrefsJSON.GetInt("bonus", nameBonus), 0, 50);

            countBonus += count;

            PrefsJSON.Set("bonus", nameBonus, countBonus.ToString());

            return state;
        }
    }

    /// <summary>
    /// Item counts keyed by numeric component id under "inventory"; adds and consumes also show a
    /// message with the localized item name and icon.
    /// </summary>
    public class Inventory
    {
        public static void Add(PrefabManager.TypeComponent productId, int count = 1)
        {
            Add((int)productId, count);
        }

        public static void Add(int productId, int count = 1)
        {
            int countInventory = PrefsJSON.GetInt("inventory", productId.ToString());

            countInventory += count;

            // The 99 cap applies only when the total reaches 100 and the added amount is at most
            // 10. For example, 95 + 8 = 103 is stored as 99, while 95 + 20 stays 115.
            if (countInventory >= 100 && count <= 10)
            {
                countInventory = 99;
            }

            // The two boost bonuses are held as single items: any add sets their count to 1,
            // whatever count was passed.
            switch ((PrefabManager.TypeComponent)productId)
            {
                case PrefabManager.TypeComponent.BONUS_AUTO_BOOST:
                case PrefabManager.TypeComponent.BONUS_SUPER_BOOST:
                    countInventory = 1;
                    break;
            }

            PrefsJSON.Set("inventory", productId.ToString(), countInventory.ToString());

            // The message shows the amount added, not the stored total, and looks up the label in
            // Lang.mess by the lowercased enum name.
            SingletonBehaviour<FastMessage>.instance.Show($"+ {count} {Lang.mess[((PrefabManager.TypeComponent)productId).ToString().ToLower()].ToLower()}", SingletonBehaviour<PrefabManager>.instance.GetIcon((PrefabManager.TypeComponent)productId), 4);
        }

        public static void Consume(PrefabManager.TypeComponent productId, int count = 1)
        {
            Consume((int)productId, count);
        }

        public static void Consume(int productId, int count = 1)
        {
            int countInventory = PrefsJSON.GetInt("inventory", productId.ToString());

            // Passing 999 consumes without a message; every other count shows one.
            if (count != 999)
            {
                SingletonBehaviour<FastMessage>.instance.Show($"- {count} {Lang.mess[((PrefabManager.TypeComponent)productId).ToString().ToLower()].ToLower()}", SingletonBehaviour<PrefabManager>.instance.GetIcon((PrefabManager.TypeComponent)productId), 4);
            }

            countInventory -= count;

            // The count is floored at zero, so consuming 5 from 3 stores 0.
            if (countInventory <= 0)
            {
                countInventory = 0;
            }

            PrefsJSON.Set("inventory", productId.ToString(), countInventory.ToString());
        }

        public static int Count(PrefabManager.TypeComponent productId)
        {
            return Count((int)productId);
        }

        public static int Count(int productId)
        {
            // A missing entry reads as 0.
            return PrefsJSON.GetInt("inventory", productId.ToString());
        }
    }

}
