// Stand-in for the game's GameSparks server (its cloud scripts): a plain in-memory server that keeps
// ONE player and answers the requests of the GameSparks stand-in from their values and this state.
// Tests drive it through the public static members below (Reset, Online, the player's fields,
// MarkNameLinked, SetPaid, AddProduct, the versions, Now, Log).
//
// Rules:
// - Online false (no internet): GS.Available and GS.Authenticated are false and every request
//   answers the error {"error":"timeout"}. Switching Online raises GS.GameSparksAvailable.
// - Sign-in: DeviceAuthenticationRequest signs in the one player (created with the given display
//   name if the server has no player yet). AuthenticationRequest(userName, password): a name linked
//   with another password answers {"DETAILS":"UNRECOGNISED"}; a name nobody linked yet is linked
//   to the one player (created if needed, display name = the part of the name before '@').
//   Both answer ScriptData: serverInfo {_GAME_VERSION, _MP_VERSION, _BLOCK_VERSION}, daysInARow,
//   displayName, userId, accessLevel, serverTime (ms since 1970, UTC), countTuns (only when a
//   cloud save exists), silverBalance, goldBalance, playerLevel, playerExp, fullExp.
// - Days in a row: on each sign-in the server compares today (Now) with the day of the last bonus:
//   same day answers 0 (already given), the next day adds one to DaysInARow, any other day starts
//   again at 1.
// - Events need a signed-in player, else {"authentication":"NOTAUTHORIZED"}; an unknown key
//   answers {"eventKey":"INVALID"}, a missing attribute {"<name>":"REQUIRED"}, a wrong number
//   (not a number, an unknown money type, a negative amount) {"<name>":"INVALID"}.
//   addAward(type_award 0 silver / 1 gold, award, action): adds the award, answers balance.
//   buyItem(type_money, count, curr_balance): takes count from the server's own balance, answers
//     result "ok" or "none_money" and balance (curr_balance, the client's figure, is not trusted).
//   setPlayerLevel(ver_code, curr_level, added_exp): levelling rule: fullExp = level * ExpPerLevel;
//     exp grows by added_exp and, while exp >= fullExp, exp -= fullExp and the level goes up.
//     Answers playerLevel, playerExp, fullExp, isNewLevel (curr_level is not trusted either).
//   getPrefsData(ver_code, count_tuns): count_tuns below 0 means the player declined the cloud save:
//     the server's count_tuns takes that value (so the next sign-in uploads the local save) and it
//     answers result "declined"; otherwise result "loading" with prefsJson when a save exists, or
//     result "none".
//   setPrefsData(ver_code, prefs_data, count_tuns): keeps the save and its count, result "ok".
//   updatePlayerInfo(display_name): renames the player, result "ok" and displayName.
//   linkAccount(username, password): a name already linked answers errorCode {"USERNAME":"TAKEN"},
//     otherwise the name is linked to the player and it answers result "ok".
//   googlePlayBuyGoods(signature, signedData, uniqueTransactionByPlayer, productId): billing is
//     unpaid unless a test calls SetPaid(true): unpaid answers errorCode 1, a product not added by
//     AddProduct errorCode 2, a paid known product adds its award and answers errorCode 0,
//     shortCode (the product id), typeAward, award, balance, newLevel (the player's level).
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;

namespace GameSparks.Core
{
    public static class GameSparksServer
    {
        public const int ExpPerLevel = 100;

        private static bool online = true;
        private static bool paid;
        private static readonly Dictionary<string, string> linkedNames = new Dictionary<string, string>();
        private static readonly Dictionary<string, int[]> products = new Dictionary<string, int[]>();

        // Each request the server received: "<kind or event key> <attributes JSON>".
        public static readonly List<string> Log = new List<string>();

        // Versions reported in serverInfo.
        public static int GameVersion;
        public static int MpVersion;
        public static int BlockVersion;

        // The one player.
        public static bool PlayerExists;
        public static bool Authenticated;
        public static string DisplayName;
        public static string UserId;
        public static int Silver;
        public static int Gold;
        public static int Level;
        public static int Exp;
        public static string PrefsData;
        public static int CountTuns;
        public static int DaysInARow;
        public static DateTime? LastBonusDay;
        public static int AccessLevel;

        // The server's clock; null means the real UTC time.
        public static DateTime? Now;

        static GameSparksServer()
        {
            Reset();
        }

        public static bool Online
        {
            get { return online; }
            set
            {
                if (online != value)
                {
                    online = value;
                    GS.RaiseAvailable(value);
                }
            }
        }

        // Back to an empty server: online, no player, no links, unpaid, no products, versions 0,
        // and no GS.GameSparksAvailable handlers.
        public static void Reset()
        {
            online = true;
            paid = false;
            linkedNames.Clear();
            products.Clear();
            Log.Clear();
            GameVersion = 0;
            MpVersion = 0;
            BlockVersion = 0;
            PlayerExists = false;
            Authenticated = false;
            DisplayName = null;
            UserId = Guid.NewGuid().ToString("N").Substring(0, 24);
            Silver = 0;
            Gold = 0;
            Level = 1;
            Exp = 0;
            PrefsData = null;
            CountTuns = 0;
            DaysInARow = 0;
            LastBonusDay = null;
            AccessLevel = 0;
            Now = null;
            GS.ClearHandlers();
        }

        // Marks a user name as already linked (with this password) to the player.
        public static void MarkNameLinked(string userName, string password)
        {
            linkedNames[userName] = password;
        }

        public static bool IsNameLinked(string userName)
        {
            return userName != null && linkedNames.ContainsKey(userName);
        }

        // Billing answer of the shop: only a test's own call makes purchases paid.
        public static void SetPaid(bool isPaid)
        {
            paid = isPaid;
        }

        // A product of the shop: typeAward 0 silver / 1 gold, and the amount it gives.
        public static void AddProduct(string productId, int typeAward, int award)
        {
            products[productId] = new[] { typeAward, award };
        }

        public static int FullExp(int level)
        {
            return level * ExpPerLevel;
        }

        internal static AuthenticationResponse DeviceAuthenticate(string displayName)
        {
            Log.Add("DeviceAuthenticationRequest " + new GSData("displayName", displayName).JSON);
            if (!online)
            {
                return new AuthenticationResponse(null, Timeout());
            }
            if (!PlayerExists)
            {
                CreatePlayer(displayName ?? string.Empty);
            }
            return SignIn();
        }

        internal static AuthenticationResponse Authenticate(string userName, string password)
        {
            Log.Add("AuthenticationRequest " + new GSData("userName", userName).JSON);
            if (!online)
            {
                return new AuthenticationResponse(null, Timeout());
            }
            if (string.IsNullOrEmpty(userName))
            {
                return new AuthenticationResponse(null, new GSData("userName", "REQUIRED"));
            }
            string linkedPassword;
            if (linkedNames.TryGetValue(userName, out linkedPassword))
            {
                if (linkedPassword != password)
                {
                    return new AuthenticationResponse(null, new GSData("DETAILS", "UNRECOGNISED"));
                }
            }
            else
            {
                linkedNames[userName] = password;
            }
            if (!PlayerExists)
            {
                int at = userName.IndexOf('@');
                CreatePlayer(at > 0 ? userName.Substring(0, at) : userName);
            }
            return SignIn();
        }

        internal static LogEventResponse LogEvent(string eventKey, GSData attributes)
        {
            Log.Add(eventKey + " " + attributes.JSON);
            if (!online)
            {
                return Error(Timeout());
            }
            if (!Authenticated)
            {
                return Error(new GSData("authentication", "NOTAUTHORIZED"));
            }
            switch (eventKey)
            {
                case "addAward":
                    return AddAward(attributes);
                case "buyItem":
                    return BuyItem(attributes);
                case "setPlayerLevel":
                    return SetPlayerLevel(attributes);
                case "getPrefsData":
                    return GetPrefsData(attributes);
                case "setPrefsData":
                    return SetPrefsData(attributes);
                case "updatePlayerInfo":
                    return UpdatePlayerInfo(attributes);
                case "linkAccount":
                    return LinkAccount(attributes);
                case "googlePlayBuyGoods":
                    return GooglePlayBuyGoods(attributes);
                default:
                    return Error(new GSData("eventKey", "INVALID"));
            }
        }

        private static void CreatePlayer(string displayName)
        {
            PlayerExists = true;
            DisplayName = displayName;
        }

        private static AuthenticationResponse SignIn()
        {
            Authenticated = true;
            DateTime today = Today();
            int daysAnswer;
            if (LastBonusDay.HasValue && LastBonusDay.Value.Date == today)
            {
                daysAnswer = 0;
            }
            else
            {
                if (LastBonusDay.HasValue && LastBonusDay.Value.Date == today.AddDays(-1))
                {
                    DaysInARow++;
                }
                else
                {
                    DaysInARow = 1;
                }
                LastBonusDay = today;
                daysAnswer = DaysInARow;
            }

            GSData serverInfo = new GSData(
                "_GAME_VERSION", GameVersion,
                "_MP_VERSION", MpVersion,
                "_BLOCK_VERSION", BlockVersion);
            GSData data = new GSData(
                "serverInfo", serverInfo,
                "daysInARow", daysAnswer,
                "displayName", DisplayName,
                "userId", UserId,
                "accessLevel", AccessLevel,
                "serverTime", (double)new DateTimeOffset(Clock()).ToUnixTimeMilliseconds());
            if (PrefsData != null)
            {
                data.Set("countTuns", CountTuns);
            }
            data.Set("silverBalance", Silver);
            data.Set("goldBalance", Gold);
            data.Set("playerLevel", Level);
            data.Set("playerExp", Exp);
            data.Set("fullExp", FullExp(Level));
            return new AuthenticationResponse(data, null);
        }

        private static LogEventResponse AddAward(GSData attributes)
        {
            GSData missing = Require(attributes, "#type_award", "#award");
            if (missing != null)
            {
                return Error(missing);
            }
            int type = attributes.GetInt("type_award").Value;
            int award = attributes.GetInt("award").Value;
            if (type != 0 && type != 1)
            {
                return Error(new GSData("type_award", "INVALID"));
            }
            if (award < 0)
            {
                return Error(new GSData("award", "INVALID"));
            }
            int balance = AddToBalance(type, award);
            return Ok(new GSData("balance", balance));
        }

        private static LogEventResponse BuyItem(GSData attributes)
        {
            GSData missing = Require(attributes, "#type_money", "#count");
            if (missing != null)
            {
                return Error(missing);
            }
            int type = attributes.GetInt("type_money").Value;
            int count = attributes.GetInt("count").Value;
            if (type != 0 && type != 1)
            {
                return Error(new GSData("type_money", "INVALID"));
            }
            if (count < 0)
            {
                return Error(new GSData("count", "INVALID"));
            }
            int balance = type == 0 ? Silver : Gold;
            if (balance < count)
            {
                return Ok(new GSData("result", "none_money", "balance", balance));
            }
            balance = AddToBalance(type, -count);
            return Ok(new GSData("result", "ok", "balance", balance));
        }

        private static LogEventResponse SetPlayerLevel(GSData attributes)
        {
            GSData missing = Require(attributes, "#added_exp");
            if (missing != null)
            {
                return Error(missing);
            }
            int added = attributes.GetInt("added_exp").Value;
            if (added < 0)
            {
                return Error(new GSData("added_exp", "INVALID"));
            }
            bool isNewLevel = false;
            Exp += added;
            while (Exp >= FullExp(Level))
            {
                Exp -= FullExp(Level);
                Level++;
                isNewLevel = true;
            }
            return Ok(new GSData(
                "playerLevel", Level,
                "playerExp", Exp,
                "fullExp", FullExp(Level),
                "isNewLevel", isNewLevel));
        }

        private static LogEventResponse GetPrefsData(GSData attributes)
        {
            GSData missing = Require(attributes, "#count_tuns");
            if (missing != null)
            {
                return Error(missing);
            }
            int countTuns = attributes.GetInt("count_tuns").Value;
            if (countTuns < 0)
            {
                CountTuns = countTuns;
                return Ok(new GSData("result", "declined"));
            }
            if (PrefsData == null)
            {
                return Ok(new GSData("result", "none"));
            }
            return Ok(new GSData("result", "loading", "prefsJson", PrefsData));
        }

        private static LogEventResponse SetPrefsData(GSData attributes)
        {
            GSData missing = Require(attributes, "prefs_data", "#count_tuns");
            if (missing != null)
            {
                return Error(missing);
            }
            PrefsData = attributes.GetString("prefs_data");
            CountTuns = attributes.GetInt("count_tuns").Value;
            return Ok(new GSData("result", "ok"));
        }

        private static LogEventResponse UpdatePlayerInfo(GSData attributes)
        {
            GSData missing = Require(attributes, "display_name");
            if (missing != null)
            {
                return Error(missing);
            }
            DisplayName = attributes.GetString("display_name");
            return Ok(new GSData("result", "ok", "displayName", DisplayName));
        }

        private static LogEventResponse LinkAccount(GSData attributes)
        {
            GSData missing = Require(attributes, "username", "password");
            if (missing != null)
            {
                return Error(missing);
            }
            string userName = attributes.GetString("username");
            if (linkedNames.ContainsKey(userName))
            {
                return Ok(new GSData("errorCode", new GSData("USERNAME", "TAKEN")));
            }
            linkedNames[userName] = attributes.GetString("password");
            return Ok(new GSData("result", "ok"));
        }

        private static LogEventResponse GooglePlayBuyGoods(GSData attributes)
        {
            GSData missing = Require(attributes, "productId");
            if (missing != null)
            {
                return Error(missing);
            }
            if (!paid)
            {
                return Ok(new GSData("errorCode", 1));
            }
            string productId = attributes.GetString("productId");
            int[] product;
            if (!products.TryGetValue(productId, out product))
            {
                return Ok(new GSData("errorCode", 2));
            }
            int balance = AddToBalance(product[0], product[1]);
            return Ok(new GSData(
                "errorCode", 0,
                "shortCode", productId,
                "typeAward", product[0],
                "award", product[1],
                "balance", balance,
                "newLevel", Level));
        }

        private static int AddToBalance(int type, int amount)
        {
            if (type == 0)
            {
                Silver += amount;
                return Silver;
            }
            Gold += amount;
            return Gold;
        }

        // A missing attribute answers {"<name>":"REQUIRED"}; names starting with '#' must be numbers
        // ({"<name>":"INVALID"} otherwise).
        private static GSData Require(GSData attributes, params string[] names)
        {
            foreach (string entry in names)
            {
                bool number = entry.StartsWith("#");
                string name = number ? entry.Substring(1) : entry;
                if (attributes.GetString(name) == null)
                {
                    return new GSData(name, "REQUIRED");
                }
                if (number && attributes.GetInt(name) == null)
                {
                    return new GSData(name, "INVALID");
                }
            }
            return null;
        }

        private static GSData Timeout()
        {
            return new GSData("error", "timeout");
        }

        private static LogEventResponse Ok(GSData scriptData)
        {
            return new LogEventResponse(scriptData, null);
        }

        private static LogEventResponse Error(GSData errors)
        {
            return new LogEventResponse(null, errors);
        }

        private static DateTime Clock()
        {
            return Now.HasValue ? DateTime.SpecifyKind(Now.Value, DateTimeKind.Utc) : DateTime.UtcNow;
        }

        private static DateTime Today()
        {
            return Clock().Date;
        }
    }
}
