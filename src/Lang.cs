/*
 * Builds a static table of interface strings in one of two languages and keeps a single instance
 * of its component alive across scene loads. On Awake the component calls SelectLang. SelectLang
 * first runs the one-time preference migration in UpdateVer, then reads the language index stored
 * under the "Lang" PlayerPrefs key, detecting it from the device language if no index is stored.
 * It then empties the shared mess dictionary and refills it with Russian text for index 0 or
 * English text for index 1. The static isInstance flag decides which Lang component survives, and
 * each later copy destroys its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour so Unity calls Awake when the object carrying it is created. The text
/// table and the singleton flag are static members, so code reads them through the class rather
/// than through a component reference.
/// </summary>
public class Lang : MonoBehaviour
{
    /// <summary>
    /// Maps each key to its text and is shared by the whole program. The dictionary object is
    /// created once and only cleared and refilled by SelectLang, so a stored reference to it stays
    /// valid while its contents change language. Because it is static, its entries remain after the
    /// component that loaded them is destroyed.
    /// </summary>
    public static Dictionary<string, string> mess = new Dictionary<string, string>();
    /// <summary>
    /// Holds 2, which matches the two language indices, 0 and 1, that SelectLang fills. A stored
    /// index outside that range matches no case in the switch below.
    /// </summary>
    public static int count_lang = 2;
    /// <summary>
    /// Static singleton guard. The first Awake sets it to true, and nothing in this class sets it
    /// back to false. Every later Lang component in the same run is therefore treated as a
    /// duplicate and destroyed.
    /// </summary>
    public static bool isInstance = false;

    /// <summary>
    /// Unity calls Awake once per component, before any Start method of objects in the same scene.
    /// The table is therefore filled before those Start methods run. Its order relative to other
    /// Awake methods depends on Unity's script execution order.
    /// </summary>
    void Awake()
    {
        // Runs before the singleton check, so even a duplicate that is about to be destroyed
        // reloads the table. Because mess is static, this rebuilds the same shared dictionary from
        // the stored language. The Clear call inside SelectLang stops the repeated Add calls from
        // colliding with keys left by the first load.
        SelectLang();

        if (!isInstance)
        {
            // The flag is set before the object is marked persistent, so any Lang that awakens
            // after this one already finds it true.
            isInstance = true;
            // Keeps this GameObject, and the component on it, through scene loads. Unity applies
            // DontDestroyOnLoad only to root GameObjects, so the component needs to sit on a root
            // object to persist.
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // Without this, a scene with its own Lang object would add another persistent copy
            // every time it loaded. Destroying the newcomer leaves the first instance as the only
            // survivor. Unity carries out Destroy at the end of the frame, after this Awake has
            // returned.
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// A one-time reset of the stored language choice, guarded by its own flag key in PlayerPrefs.
    /// SelectLang calls it first every time it runs, but the body acts only while the flag key is
    /// absent from the preferences store.
    /// </summary>
    public static void UpdateVer()
    {
        // If the flag key is missing, the reset has not yet run against these preferences. Once
        // the key is written it stays, so the block runs a single time unless the preferences are
        // wiped.
        if (!PlayerPrefs.HasKey("update_ver70_language"))
        {
            // Only the presence of this key is ever tested, through HasKey, so the stored value 1
            // is not read anywhere in this class.
            PlayerPrefs.SetInt("update_ver70_language", 1);
            // Deleting the stored choice forces the detection branch in SelectLang to pick a
            // language again from the system setting. Example: a device holds "Lang" = 1 and has
            // no flag key, with its system language set to Russian. The 1 is deleted here, and
            // SelectLang then stores 0.
            PlayerPrefs.DeleteKey("Lang");
        }
    }

    /// <summary>
    /// Public and static, so it can rebuild mess in whatever language "Lang" holds at that moment,
    /// with no new component needed. Order of work: run the migration, choose an index if none is
    /// stored, empty the table, then fill it from one branch.
    /// </summary>
    public static void SelectLang()
    {
        // Update
        UpdateVer();

        // Detection runs only when no index is stored. Once an index is saved, later launches
        // ignore the device language and use the stored one.
        if (!PlayerPrefs.HasKey("Lang"))
        {
            // Application.systemLanguage is a SystemLanguage enum value. ToString returns the
            // member name, so the cases below compare against names such as "Russian".
            switch (Application.systemLanguage.ToString())
            {
                // Russian and Ukrainian system languages both map to index 0, the Russian table.
                // Example: a device set to Ukrainian stores 0 and shows Russian strings.
                case "Russian":
                case "Ukrainian":
                    // SetInt changes the preferences in memory. PlayerPrefs writes them to disk on
                    // Save or on a normal quit, so if the process ends abruptly first, detection
                    // runs again at the next launch.
                    PlayerPrefs.SetInt("Lang", 0);
                    break;

                // Every other system language, including SystemLanguage.Unknown, stores index 1,
                // the English table.
                default:
                    PlayerPrefs.SetInt("Lang", 1);
                    break;
            }
        }

        // Dictionary.Add throws ArgumentException when the key already exists, so the table must
        // be cleared before refilling. Without this, a second call, such as the one each duplicate
        // Lang makes in Awake, would fail on the first Add. After clearing, a stored index that
        // matches no case leaves mess empty.
        mess.Clear();
        // GetInt returns 0 for a missing key, but the key is present by this point because the
        // block above sets it when absent. There is no default case, so any value other than 0 or
        // 1 leaves the table empty.
        switch (PlayerPrefs.GetInt("Lang"))
        {
            // Index 0 fills the Russian text. Each key is the name that lookups use, so a key
            // added in only one branch is absent whenever the other language is active. The
            // dictionary indexer throws KeyNotFoundException for an absent key, so the two
            // branches need matching key sets.
            case 0:

                // The first three keys give the name of the active language in full, in short form
                // and as a two-letter code.
                mess.Add("lang", "Русский");
                mess.Add("lang.", "Русс.");
                mess.Add("lang_code", "RU");
                mess.Add("language", "Язык");
                mess.Add("error", "Ошибка");
                // The title text is the same in both branches, but it is still added in each one
                // because Clear empties the whole table before every fill.
                mess.Add("game_name", "Offroad Game");
                mess.Add("monet", "Монет");
                mess.Add("serebra", "Серебра");
                mess.Add("village1", "Дом рыбака");
                mess.Add("village2", "Дом лесоруба");
                mess.Add("village3", "Рем.Пункт");
                // Vehicle keys carry indices 0 through 10, eleven vehicles in all. A key formed as
                // "car" plus an index finds an entry only for 0 to 10.
                mess.Add("car0", "НИВА");
                mess.Add("car1", "ДЖИП");
                mess.Add("car2", "ХАНТЕР");
                mess.Add("car3", "ЛЭНД РОВЕР");
                mess.Add("car4", "САМОСВАЛ");
                mess.Add("car5", "ПИКАП");
                mess.Add("car6", "УАЗ 452Д");
                mess.Add("car7", "ТИГР");
                mess.Add("car8", "ХАММЕР");
                mess.Add("car9", "ГАЗЕЛЬ");
                mess.Add("car10", "ПАТРОЛ");
                // Each vehicle index also has a key with a _desc suffix, and its text in both
                // branches is a single dash.
                mess.Add("car0_desc", "-");
                mess.Add("car1_desc", "-");
                mess.Add("car2_desc", "-");
                mess.Add("car3_desc", "-");
                mess.Add("car4_desc", "-");
                mess.Add("car5_desc", "-");
                mess.Add("car6_desc", "-");
                mess.Add("car7_desc", "-");
                mess.Add("car8_desc", "-");
                mess.Add("car9_desc", "-");
                mess.Add("car10_desc", "-");
                mess.Add("buy", "Купить");
                mess.Add("download", "Скачать");
                mess.Add("silvera", "Серебра");
                mess.Add("golda", "Золота");
                // Many entries from here on pair a short key with a _desc key for a longer
                // sentence, as level and level_desc do. Upgrade items such as filter, enginev and
                // compress follow the same pattern.
                mess.Add("level", "Уровень");
                mess.Add("level_desc", "Вы повысили уровень");
                mess.Add("power", "Мощность");
                mess.Add("speed", "Скорость");
                mess.Add("max_speed", "Макс. Скорость");
                mess.Add("armor", "Защита");
                mess.Add("torque", "Крутящий момент");
                mess.Add("power_brake", "Мощ. тормозов");
                mess.Add("lift_cm", "Лифт");
                mess.Add("max_fuel", "Ёмкость бака");
                mess.Add("filter", "Система фильтрации");
                mess.Add("filter_desc", "Установка более эффективной системы фильтрации");
                mess.Add("enginev", "Обьем двигателя");
                mess.Add("enginev_desc", "Увеличение рабочего обьема двигателя");
                mess.Add("compress", "Степень сжатия");
                mess.Add("compress_desc", "Увеличение степени сжатия");
                mess.Add("rpm", "Обороты двигателя");
                mess.Add("rpm_desc", "Увеличение оборотистости двигателя");
                mess.Add("vpusk", "Система впуска");
                mess.Add("vpusk_desc", "Улучшенная система впуска");
                mess.Add("glushitel", "Система выпуска");
                mess.Add("glushitel_desc", "Улучшенная система выпуска");
                mess.Add("nagnetatel", "Наддув");
                mess.Add("nagnetatel_desc", "Установка/улучшение наддува");
                mess.Add("intercooler", "Интеркулер");
                mess.Add("intercooler_desc", "Установка промежуточного охладителя");
                mess.Add("kpp", "КПП");
                mess.Add("kpp_desc", "Установка усиленной КПП");
                mess.Add("hl", "Раздатка");
                mess.Add("hl_desc", "Установка раздаточной коробки с понижением");
                mess.Add("brake", "Тормоза");
                // The text states a rule about brakes failing after ten seconds stopped in water.
                // The entry only holds the wording; nothing in this class applies that rule.
                mess.Add("brake_desc", "Установка спортивных тормозов, тормоза не работают после остановок в воде 10 секунд");
                mess.Add("body", "Обвесы");
                mess.Add("body_desc", "Установка дополнительных бамперов, порогов, багажника");
                mess.Add("lift", "Лифт");
                mess.Add("lift_desc", "Лифт подвески");
                mess.Add("snorkel", "Шноркель");
                mess.Add("snorkel_desc", "Установка шноркеля");
                mess.Add("snorkel_lvlwater", "Преодалеваемый брод");
                mess.Add("fuel", "Доп. бак");
                mess.Add("fuel_added", "К емкости бака");
                mess.Add("fuel_desc", "Установка дополнительного топливного бака");
                mess.Add("tools", "Рем. комплект");
                mess.Add("tools_desc", "Установка рем. комплекта");
                mess.Add("remont", "К скорости ремонта");
                // Unit abbreviations for horsepower, kilometres per hour and litres are separate
                // keys, so the unit shown next to a number changes language along with the rest of
                // the table.
                mess.Add("ls", "Л.С.");
                mess.Add("kmh", "КМ/Ч");
                mess.Add("litr", "Л.");
                mess.Add("weight_capacity", "Грузоподьемность");
                mess.Add("waiting", "Ожидание");
                mess.Add("send", "Отправить");
                // long_rope and dontpick_rope hold identical text, so either key yields the same
                // winch-length message.
                mess.Add("long_rope", "Не хватает длины лебедки");
                mess.Add("dontpick_rope", "Не хватает длины лебедки");
                mess.Add("crope_rope", "Лебедка оборвалась");
                mess.Add("none_internet", "Отсутствует интернет, проверьте интернет соединение и попробуйте снова");
                mess.Add("none_internet_dont_award", "Отсутствует интернет, награда не зачислена");
                mess.Add("nick", "Ник");
                mess.Add("save", "Сохранить");
                mess.Add("saves", "Сохранение");
                // The text states a 3 to 11 character range for nicknames. This class only stores
                // the message and checks no length.
                mess.Add("desc_nick", "Новый ник должен быть не менее 3 символов и не более 11 символов.");
                mess.Add("you_nick", "Ваш ник");
                mess.Add("nick_saved", "Новый ник сохранен успешно");
                mess.Add("system_error", "Системная ошибка");
                mess.Add("custom", "Своё");
                mess.Add("error_startengine_replay", "Не удалось завести двигатель, попробуйте еще раз");
                mess.Add("error_is_biom", "Не удалось завести двигатель, попробуйте выбраться из грязи");
                mess.Add("error_fixup_is_biom", "Не удалось починить авто, попробуйте выбраться из грязи");
                mess.Add("error_startengine", "Не удалось завести двигатель");
                mess.Add("sos", "Игрок требует помощь в ремонте!");
                // The \n escape in a C# string literal becomes a real newline in the stored text,
                // so these messages display as two lines, with the cause on the second.
                mess.Add("startengine_gydroforce", "Не удалось завести двигатель\nПричина: Гидроудар");
                mess.Add("startengine_damage", "Не удалось завести двигатель\nПричина: Поломка");
                mess.Add("none_tools", "Починка невозможна, отсутсвует рем. комплект");
                mess.Add("time_remont", "Время ремонта");
                // "sec." with a trailing dot and "sec" without one are different keys, and both
                // are added in this branch. A lookup must match the key exactly, punctuation
                // included.
                mess.Add("sec.", "Сек.");
                mess.Add("wheels", "Колеса");
                mess.Add("set_wheels", "Установка колес");
                mess.Add("change", "Сменить");
                mess.Add("back", "Назад");
                mess.Add("over_the_network", "По сети");
                mess.Add("list", "Список");
                mess.Add("create", "Создать");
                mess.Add("connect", "Подключиться");
                mess.Add("name", "Название");
                mess.Add("map", "Карта");
                mess.Add("players", "Игроков");
                mess.Add("type_room", "Тип комнаты");
                mess.Add("create_room", "Создать комнату");
                mess.Add("autosearch", "Автопоиск");
                mess.Add("random_room", "Случайная игра");
                mess.Add("connecting", "Подключение к серверам сообщества");
                mess.Add("connecting_togame", "Подключение к комнате");
                mess.Add("connecting_tolisterver", "Поиск существующих комнат");
                mess.Add("start", "Начать");
                // none_money_desc is the longer two-line prompt, and none_money is the short form.
                // Both are kept because they are separate keys.
                mess.Add("none_money_desc", "Недостаточно монет или компонентов\nЖелаете больше?");
                mess.Add("none_money", "Недостаточно монет");
                mess.Add("yes", "Да");
                mess.Add("close", "Закрыть");
                mess.Add("connect_to_gameserver", "Подключение к игровому серверу");
                mess.Add("settings", "Настройки");
                mess.Add("graphics", "Графика");
                mess.Add("options", "Опции");
                mess.Add("volume", "Звук");
                mess.Add("graphics_settings", "Настройки графики");
                mess.Add("graphics_quality", "Качество графики");
                mess.Add("texture_quality", "Качество текстур");
                mess.Add("grass_quality", "Количество растительности");
                mess.Add("far_distance", "Дал. Прорисовки");
                mess.Add("antialiasing", "Сглаживание");
                mess.Add("shadows", "Тени");
                mess.Add("particle_quality", "Качество частиц");
                mess.Add("effect_quality", "Качество эффектов");
                mess.Add("attention", "Внимание");
                mess.Add("alpha_desc", "Игра находиться в Beta-тестировании, возможны недоделки, баги и тому прочее.\nС каждым обновлением мы будем улучшать эту игру и доведем её до релизной версии!");
                mess.Add("in_game", "В игру");
                mess.Add("bonus_code", "Бонус-код");
                mess.Add("activate_bonus_code", "Активация бонус-кода");
                mess.Add("activate", "Активировать");
                mess.Add("bonus_code_desc", "Бонус-коды выдаются за участие в конкурсах в нашей группе ВК");
                mess.Add("subscribe", "Подписаться");
                mess.Add("award", "Награда");
                mess.Add("get_cargo", "Загрузить груз");
                mess.Add("not_cargo", "Данный тип груза недоступен для вашего автомобиля");
                mess.Add("game", "Игра");
                mess.Add("control_select", "Выбор управления");
                mess.Add("transs_select", "Выбор трансмиссии");
                mess.Add("control", "Управление");
                mess.Add("auto", "Автомат");
                mess.Add("hand", "Ручная");
                mess.Add("continue_in_game", "Вернуться в игру");
                mess.Add("exit_in_garage", "Выход в гараж");
                mess.Add("exit_in_game", "Выход из игры");
                mess.Add("scale", "Масштаб");
                mess.Add("player_in_map", "Игроки на карте");
                mess.Add("player_name", "Имя");
                mess.Add("car", "Автомобиль");
                mess.Add("awarded", "Заработано");
                mess.Add("chat", "Чат");
                mess.Add("enter_text", "Введите ваш текст");
                mess.Add("engine_dont_work", "Двигатель не работает");
                mess.Add("engine_start", "Запустить");
                mess.Add("price", "Цена");
                mess.Add("sos_desc", "Позвать на помощь\n(SOS - сигнал, аудио / на карте / в чате / в бегущей строке)");
                mess.Add("reset_cargo_desc", "Вызвать эвакуатор\nдо начальной позиции(Сброс груза)");
                // remont_hand_desc and remont_hand2_desc describe two self-repair options. The
                // percentages appear only in the text and are not computed here.
                mess.Add("remont_hand_desc", "Попытаться починить самостоятельно \n(Требуется рем.комплект)\nВероятность: 50%");
                mess.Add("remont_hand2_desc", "Починить самостоятельно \n(Требуется рем.комплект)\nЧинит до 50%");
                mess.Add("respawn_desc", "Вызвать эвакуатор до рем.зоны");
                // These keys end in -1 through -4, with the minus sign part of the key string. A
                // key formed from any other number, or without the sign, has no entry.
                mess.Add("bonus_error_-1", "Бонус-код уже активирован");
                mess.Add("bonus_error_-2", "Данного бонус-кода не существует");
                mess.Add("bonus_error_-3", "У данного бонус-кода истёк срок действия");
                mess.Add("bonus_error_-4", "Неизвестная ошибка (Обратитесь к разработчику игры)");
                mess.Add("you_will_be_credited", "Вам начислено");
                mess.Add("automobil_bonus", "Автомобиль");

                // Three update-related entries: an optional-update prompt, a message that an
                // update is required to keep playing, and a dialog title.
                mess.Add("new_update_desc", "Вышло новое обновление, желаете скачать его?");
                mess.Add("please_update_ver", "Для продолжения игры, вам необходимо обновить игру");
                mess.Add("update_title", "Ура, обновление");

                mess.Add("engine", "Двигатель");
                mess.Add("engine_desc", "Улучшение мощности двигателя");

                mess.Add("loading", "Загрузка");

                // Daily bonus
                mess.Add("everyday_bonus", "Ежедневный бонус");
                // everyday_bonus just above is the title, this entry is the explanation, and day
                // is the label for a day counter.
                mess.Add("everyday_desc", "Заходи каждый день и получай ежедневный бонус");
                mess.Add("get_award", "Забрать бонус");
                mess.Add("day", "День");

                // Store
                mess.Add("shop", "Магазин");
                // Each purchase outcome has its own key: generic failure, decline, a retry-later
                // notice and user cancellation. you_are_credited holds the success text. Lookups
                // must use these key spellings exactly as written.
                mess.Add("shop_erorr", "Ошибка покупки");
                mess.Add("shop_erorr_decline", "Платеж отклонен");
                mess.Add("show_error_please_repeat", "Ошибка покупки, попробуйте позже");
                mess.Add("shop_erorr_canceled", "Вы отклонили платеж");
                mess.Add("you_are_credited", "Вам начислено");

                // Server error
                mess.Add("you_disconnect", "Вы отключены от сервера");
                // The list of possible reasons is a single string with \n separators, so it shows
                // as one multi-line block.
                mess.Add("you_disconnect_desc", "Возможные причины:\n- Слабое интернет соединение\n- Сворачивание игры на длительное время");

                // Garage
                mess.Add("in_garage", "В гараж");
                // Keys for the dialog that offers to restore a found save: its title, its question
                // and the load button text.
                mess.Add("we_found_prefs", "Мы нашли сохранение");
                mess.Add("we_found_prefs_desc", "Желаете загрузить ваше последнее сохранение?");
                mess.Add("load", "Загрузить");

                // Saves
                mess.Add("load_data", "Загрузка данных");
                // Saving, loading and starting over each have a status key, followed by a success
                // message and a closing greeting.
                mess.Add("save_data", "Сохранение данных");
                mess.Add("reset_data", "Начать с нуля");
                mess.Add("load_prefs_success", "Данные успешно восстановлены");
                mess.Add("good_game", "Приятной игры");

                // Game info
                mess.Add("cargo_light", "Легкий");
                mess.Add("cargo_normal", "Средний");
                mess.Add("cargo_heavy", "Тяжелый");
                mess.Add("cargo_unknown", "Неизвестен");
                mess.Add("description", "Описание");
                mess.Add("cargo_weight", "Вес груза");
                mess.Add("cargo_type", "Тип груза");
                mess.Add("kg", "Кг");
                // pressure holds an abbreviation whose full wording is in pressure_desc two lines
                // further down.
                mess.Add("pressure", "С.Р.Д.Ш.");
                mess.Add("patency", "К проходимости");
                mess.Add("pressure_desc", "Система регулирования давления в шинах");
                mess.Add("curr_balance", "Текущий баланс");
                mess.Add("set", "Установить");
                mess.Add("needed_components", "Необходимые компоненты");
                mess.Add("your_inventory", "Ваш инвентарь");
                mess.Add("award_for_cargo", "Вы получили за выполнение задания");
                mess.Add("exchanger", "Обменик");
                // Two \n escapes in a row leave an empty line before the closing greeting in this
                // welcome text.
                mess.Add("first_start_win", "Добро пожаловать в игру\nСкорее открывай миникарту и едь на склад\n\nПриятной игры!");
                mess.Add("build_title", "Постройка конструкции");
                mess.Add("add", "Добавить");
                mess.Add("first_start_mining", "С помощью добытых ресурсов, вы сможете\nстроить различные сооружения для\nпреодоления препятсвий");
                mess.Add("network_error", "Отсутсвует интернет");
                mess.Add("please_update_game", "Для игры по сети, обновите версию игры");

                // Graphics settings
                mess.Add("auto2", "Авто");
                // The three quality levels use separate keys. auto2 just above is a different key
                // from auto, and the two hold different text in each branch.
                mess.Add("low_graph", "Низкое");
                mess.Add("middle_graph", "Среднее");
                mess.Add("hight_graph", "Высокое");
                // The two confirmation texts differ in whether fuel is restored. They only
                // describe the outcome, and nothing here performs it.
                mess.Add("torespawn_desc", "Вы уверены что хотите вызвать эвакуатор до базы?\nВнимание: Имеющийся груз будет сброшен\nТопливо будет восстановлено");
                mess.Add("torespawn_mission_desc", "Вы уверены что хотите начать задание с начала?\nВнимание: Имеющийся груз будет сброшен\nТопливо не будет восстановлено");

                // Trailers
                mess.Add("za_trailer", "Награда за прицеп");
                // zacepit is the hook action, and zacepit_desc is the short label shown with it.
                // already_pricep is the message for a second hook attempt.
                mess.Add("zacepit", "Зацепить");
                mess.Add("zacepit_desc", "Прицеп");
                mess.Add("already_pricep", "У вас уже имеется прицеп");

                // Network Cargo
                mess.Add("you_searched_in_box", "Вы нашли в ящике");
                // Messages for shared crates and airdrops during network play.
                mess.Add("airdrop_pickuped", "Аирдроп забрал игрок");
                mess.Add("airdrop_started", "Самолет вылетел и скоро сбросит груз");

                // Buy cars
                mess.Add("free", "Бесплатно");

                // Cheat detect
                mess.Add("detect_cheat", "С вашей стороны\nОбнаружена попытка взлома с помощью SpeedHack");
                
                // Cargo type
                mess.Add("wood", "Дерево");
                // Component kinds wood, other, spring and metal. The key other carries different
                // wording in the two branches.
                mess.Add("other", "Запчасти");
                mess.Add("spring", "Пружина");
                mess.Add("metal", "Металл");

                // Network support
                mess.Add("not_found_component", "Отсутсвуют необходимые компоненты");
                // The 50 percent share exists only in this text. No amount is calculated by this
                // class.
                mess.Add("refuel_support", "У текущего игрока закончилось топливо,\nВы готовы отдать 50% своего топлива игроку?");
                mess.Add("repair_support", "У текущего игрока сломался автомобиль,\nвы готовы помочь игроку?");
                mess.Add("refuel_player_support", "Вас заправил игрок");
                mess.Add("repair_player_support", "Вас отремонтировал игрок");
                mess.Add("error_nonefuel", "Топливо закончилось");
                mess.Add("support_player", "Помощь игроку");
                mess.Add("supporting", "Помочь");

                // Minimap symbols
                mess.Add("zapravka", "Заправка (АЗС)");
                // Map location labels. The key zapravka holds a name followed by an abbreviation
                // in brackets.
                mess.Add("carier", "Карьер");
                mess.Add("ferma", "Ферма");
                mess.Add("village", "Деревня");
                mess.Add("marketplace", "Рынок");
                mess.Add("oil", "Нефть");
                mess.Add("trailers", "Прицепы");
                mess.Add("home_fishing", "Деревня рыбаков");
                mess.Add("dang_area", "Опасная зона");
                mess.Add("deatach_trailer", "Отцепить прицеп");
                mess.Add("rope_busy", "У даного автомобиля лебедка уже занята");
                // rope_busy and disable_handbrake are winch warnings placed among the map labels.
                // Their position in the list does not matter, because dictionary lookups go by
                // key.
                mess.Add("disable_handbrake", "Отключите ручник для активации лебедки!");

                // Wantedleve layer
                mess.Add("needed_access_level", "Требуется {0} уровень");
                // needed_access_level, just above, contains a {0} format slot, so string.Format
                // with a level number as argument fills it. The Russian and English texts put the
                // number in different places, and the slot handles that.
                mess.Add("profile", "Профиль");

                // Winch
                mess.Add("winch", "Лебедка");
                // winch_desc describes the winch upgrade, and k_length is the prefix for the
                // length bonus, like fuel_added and remont for other upgrades.
                mess.Add("winch_desc", "Увеличение длины лебедки");
                mess.Add("k_length", "К длине");

                // Label for the manual graphics mode, next to the auto2, low, middle and high
                // keys.
                mess.Add("hand_graph", "Ручное");

                // count_grass holds the same text as grass_quality, but it is a separate key that
                // lookups must name exactly.
                mess.Add("count_grass", "Количество растительности");
                mess.Add("on.", "Вкл.");
                mess.Add("off.", "Выкл.");
                mess.Add("global_volume", "Общий звук");
                mess.Add("music_volume", "Музыка");
                mess.Add("player_volume", "Голос игроков");

                // Screen resolution and FPS display labels for the settings screen.
                mess.Add("resolution_screen", "Разрешение");
                mess.Add("show_fps", "Отображать FPS");

                mess.Add("hello_select_first_car", "Добро пожаловать в игру");
                mess.Add("select_first_car_desc", "Для начала выбери свой первый автомобиль");

                mess.Add("island", "Остров");

                // Keys for joining the community group, naming the social network and inviting
                // contact about problems.
                mess.Add("join_group_vk", "Вступить в группу");
                mess.Add("vkontakte", "ВКонтакте");

                mess.Add("vkmessage", "Возникли проблемы? Напиши нам!");

                // Cargo identifiers are mixed-case keys, such as farmBox and oilBarrel, and
                // lookups are case-sensitive. The key none maps to the word for unknown.
                mess.Add("none", "Неизвестно");
                mess.Add("farmBox", "Коробки с овощами");
                mess.Add("fishBox", "Рыба");
                mess.Add("oilBarrel", "Топливо");
                mess.Add("ironOre", "Железо");
                mess.Add("sand", "Песок");
                mess.Add("rock", "Камни");
                mess.Add("manure", "Удобрения");
                mess.Add("quest", "Квест");
                mess.Add("armyconvert", "Пропуск");
                mess.Add("note", "Записка");
                mess.Add("seeds", "Семена");
                mess.Add("bonus_auto_boost", "Автоускорение");
                mess.Add("bonus_super_boost", "Суперускорение");
                mess.Add("bomb", "Боеголовки");
                mess.Add("oversized", "Габаритный груз");

                mess.Add("access_denied", "Доступ запрещен");
                // Four consecutive step messages. A key formed as "mission8_check" plus a step
                // number finds text only for steps 0 to 3.
                mess.Add("mission8_check0", "Чтобы получить пропуск на военную базу, привези мне семена с рынка");
                mess.Add("mission8_check1", "Я дам тебе семена, но для начала отвези записку моему старому знакомому который сейчас находится в карьере");
                mess.Add("mission8_check2", "Теперь вернись на рынок и забери нужные тебе семена");
                mess.Add("mission8_check3", "Вернись обратно на ферму и отдай эти семена");
                mess.Add("enter_miltarybase", "Для вьезда на военную базу тебе нужен пропуск, его ты можешь взять у трактористов на ферме");
                mess.Add("needed_note_exitbase", "Для выезда из базы вам требуется записка с разрешением на выезд");

                // Delivery timer labels. sec here is a separate key from the earlier "sec." key,
                // even though both hold the same Russian text.
                mess.Add("time_title", "Время на доставку");
                mess.Add("min", "Мин.");
                mess.Add("sec", "Сек.");

                mess.Add("timeout_title", "Осталось");

                mess.Add("enter_door", "Внимание! Ворота открываются");

                mess.Add("fog", "Туман");
                mess.Add("room_name", "Название комнаты");

                mess.Add("available_cargo", "Доступные груза на авто");

                mess.Add("quality_water", "Качество воды");
                // map_0 and map_1 name two map variants by index. A key for any other index has no
                // entry.
                mess.Add("map_0", "Лето");
                mess.Add("map_1", "Зима");

                mess.Add("total", "Общее");

                // The level cap of 11 appears only inside this text and limits nothing in this
                // class.
                mess.Add("max_level_donate", "*Максимально возможное увеличение уровня не более 11-го");

                mess.Add("guest", "Гость");
                mess.Add("select_auth", "Выберите авторизацию");
                mess.Add("account_linked", "Аккаунт привязан успешно");
                // Account-linking outcomes: success, and an account already bound to another
                // device.
                mess.Add("account_taken", "Этот Google-аккаунт уже привязан к другому устройству");

                mess.Add("set_skin", "Установка скина");
                mess.Add("on_select", "на выбор");

                mess.Add("screen_saved", "Скриншот сохранен успешно");
                mess.Add("screen_saved_error", "Ошибка сохранения скриншота");

                // The last Russian entry. The break after it ends the case, as C# requires every
                // non-empty switch section to end in a jump.
                mess.Add("sens_steer", "Чувствительность поворотов");
                break;

            // Index 1 fills the English text. Keys added here must match the Russian branch, or
            // lookups for a missing key fail while English is active.
            case 1:
                // Language name, short form and code for English, the counterparts of the first
                // three Russian entries.
                mess.Add("lang", "English");
                mess.Add("lang.", "Eng.");
                mess.Add("lang_code", "En");
                mess.Add("language", "Language");
                mess.Add("error", "Error");
                mess.Add("game_name", "Offroad Game");
                mess.Add("monet", "Coin");
                mess.Add("serebra", "Silvers");
                mess.Add("village1", "Fisherman's house");
                mess.Add("village2", "House logger");
                mess.Add("village3", "Repair point");
                // The same eleven vehicle keys, car0 through car10, with English names.
                mess.Add("car0", "NIVA");
                mess.Add("car1", "JEEP");
                mess.Add("car2", "HUNTER");
                mess.Add("car3", "LAND ROVER");
                mess.Add("car4", "DUMPER");
                mess.Add("car5", "PICKUP");
                mess.Add("car6", "UAZ 452D");
                mess.Add("car7", "TIGR");
                mess.Add("car8", "HUMMER");
                mess.Add("car9", "GAZEL");
                mess.Add("car10", "PATROL");
                // The English _desc keys also hold a single dash, so vehicle descriptions read the
                // same in both languages.
                mess.Add("car0_desc", "-");
                mess.Add("car1_desc", "-");
                mess.Add("car2_desc", "-");
                mess.Add("car3_desc", "-");
                mess.Add("car4_desc", "-");
                mess.Add("car5_desc", "-");
                mess.Add("car6_desc", "-");
                mess.Add("car7_desc", "-");
                mess.Add("car8_desc", "-");
                mess.Add("car9_desc", "-");
                mess.Add("car10_desc", "-");
                mess.Add("buy", "Buy");
                mess.Add("download", "Download");
                mess.Add("silvera", "Silvers");
                mess.Add("golda", "Golds");
                mess.Add("level", "Level");
                mess.Add("level_desc", "Level up");
                mess.Add("power", "Power");
                mess.Add("speed", "Speed");
                mess.Add("max_speed", "Max Speed");
                mess.Add("armor", "Armor");
                mess.Add("torque", "Torque");
                mess.Add("power_brake", "Power brake");
                // lift_cm and lift both hold "Lift" in this branch, as they share one word in the
                // Russian branch too, yet they stay separate keys.
                mess.Add("lift_cm", "Lift");
                mess.Add("max_fuel", "Tank capacity");
                mess.Add("filter", "Filtration system");
                mess.Add("filter_desc", "Installing a more efficient filtration system");
                mess.Add("enginev", "Engine capacity");
                mess.Add("enginev_desc", "Increased engine displacement");
                mess.Add("compress", "Compression ratio");
                mess.Add("compress_desc", "Increase compression ratio");
                mess.Add("rpm", "RPM");
                mess.Add("rpm_desc", "Increase rpm");
                mess.Add("vpusk", "Intake system");
                mess.Add("vpusk_desc", "The improved system of admission");
                mess.Add("glushitel", "Exhaust system");
                mess.Add("glushitel_desc", "The improved exhaust system");
                mess.Add("nagnetatel", "Forced aspiration");
                mess.Add("nagnetatel_desc", "Forced aspiration installation/improvement");
                mess.Add("intercooler", "Intercooler");
                mess.Add("intercooler_desc", "Installation of the intermediate cooler");
                // kpp holds an abbreviation whose longer wording is in kpp_desc.
                mess.Add("kpp", "CSG");
                mess.Add("kpp_desc", "Installation of the strengthened change speed gearbox");
                mess.Add("hl", "transfer box");
                mess.Add("hl_desc", "Installation of transfer box with kickdown");
                mess.Add("brake", "Brake");
                mess.Add("brake_desc", "Installation of sports brakes, brakes do not work after stops in water of 10 seconds");
                mess.Add("body", "Weather-cloths");
                mess.Add("body_desc", "Installation of additional bumpers, thresholds, luggage compartment");
                mess.Add("lift", "Lift");
                mess.Add("lift_desc", "Suspender lift");
                mess.Add("snorkel", "Snorkel");
                mess.Add("snorkel_desc", "Installation of the snorkel");
                mess.Add("snorkel_lvlwater", "The overcome ford");
                mess.Add("fuel", "Additional tank");
                mess.Add("fuel_added", "To tank capacity");
                mess.Add("fuel_desc", "Installation of the auxiliary fuel tank");
                mess.Add("tools", "Repair kit");
                mess.Add("tools_desc", "Installation of repair kit");
                mess.Add("remont", "To repair speed");
                // Unit abbreviations in English. The key names stay the same even though the
                // Russian and English texts differ.
                mess.Add("ls", "HP.");
                mess.Add("kmh", "KM/H");
                mess.Add("litr", "L.");
                mess.Add("weight_capacity", "Loading capacity");
                mess.Add("waiting", "Waiting");
                mess.Add("send", "Send");
                mess.Add("long_rope", "There is not enough winch length");
                mess.Add("dontpick_rope", "There is not enough winch length");
                mess.Add("crope_rope", "The winch has broken");
                // The network error texts use the same keys as in the Russian branch, so messages
                // switch language without changes to the keys callers use.
                mess.Add("none_internet", "There is no Internet, check the Internet joint and try again");
                mess.Add("none_internet_dont_award", "There is no Internet, the award is not enlisted");
                mess.Add("nick", "Nickname");
                mess.Add("save", "Save");
                mess.Add("saves", "Saving");
                mess.Add("desc_nick", "The new nickname has to be not less than 3 symbols and no more than 11 symbols.");
                mess.Add("you_nick", "Your nick");
                mess.Add("nick_saved", "The new nickname is kept successfully");
                mess.Add("system_error", "System error");
                mess.Add("custom", "Custom");
                mess.Add("error_startengine_replay", "It was not succeeded to start the engine, try once again");
                mess.Add("error_is_biom", "It was not succeeded to start the engine, try to get out of dirt");
                mess.Add("error_fixup_is_biom", "It was not succeeded to repair car, try to get out of dirt");
                mess.Add("error_startengine", "It was not succeeded to start the engine");
                mess.Add("sos", "The player demands the help under repair!");
                // These two entries keep the \n escape, so each error still displays on two lines.
                mess.Add("startengine_gydroforce", "It was not succeeded to get Prichin's engine \n: Hydroblow");
                mess.Add("startengine_damage", "It was not succeeded to get Prichin's engine \n: Breakage");
                mess.Add("none_tools", "Repair is impossible, there is no repair kit");
                mess.Add("time_remont", "Repair time");
                mess.Add("sec.", "Sec.");
                mess.Add("wheels", "Wheels");
                mess.Add("set_wheels", "Installation of wheels");
                mess.Add("change", "Change");
                mess.Add("back", "Back");
                mess.Add("over_the_network", "On network");
                mess.Add("list", "List");
                mess.Add("create", "Create");
                mess.Add("connect", "Connect");
                mess.Add("name", "Name");
                mess.Add("map", "Map");
                mess.Add("players", "Players");
                mess.Add("type_room", "Type room");
                mess.Add("create_room", "Create room");
                mess.Add("autosearch", "Auto search");
                mess.Add("random_room", "Random room");
                mess.Add("connecting", "Connection to servers of community");
                mess.Add("connecting_togame", "Connection to the room");
                mess.Add("connecting_tolisterver", "Search of the existing rooms");
                mess.Add("start", "Start");
                // The \n inside this string breaks the sentence across two lines when displayed.
                mess.Add("none_money_desc", "There are not enough coins or you Wish components \n more?");
                mess.Add("none_money", "There are not enough coins");
                mess.Add("yes", "Yes");
                mess.Add("close", "Close");
                mess.Add("connect_to_gameserver", "Connection to the game server");
                mess.Add("settings", "Settings");
                mess.Add("graphics", "Graphics");
                mess.Add("options", "Options");
                mess.Add("volume", "Volume");
                mess.Add("graphics_settings", "Graphics settings");
                mess.Add("graphics_quality", "Quality graphics");
                mess.Add("texture_quality", "Quality texture");
                mess.Add("grass_quality", "Quantity of vegetation");
                mess.Add("far_distance", "Portrayal range");
                mess.Add("antialiasing", "Antialiasing");
                mess.Add("shadows", "Shadows");
                mess.Add("particle_quality", "Quality particles");
                mess.Add("effect_quality", "Quality effects");
                mess.Add("attention", "Attention");
                // The \n escapes in this long notice split it into separate lines for display.
                mess.Add("alpha_desc", "Game to be in Beta-testing, subquality work, bugs and to that other are possible. \nC each updating we will improve this game and we will bring it to the release version!");
                mess.Add("in_game", "In game");
                mess.Add("bonus_code", "Bonus-code");
                mess.Add("activate_bonus_code", "Activate bonus-code");
                mess.Add("activate", "Activate");
                mess.Add("bonus_code_desc", "Bonus codes are issued for participation in competitions in our VK group");
                mess.Add("subscribe", "Subscribe");
                mess.Add("award", "Award");
                mess.Add("get_cargo", "Get cargo");
                mess.Add("not_cargo", "This type of freight is inaccessible for your car");
                mess.Add("game", "Game");
                mess.Add("control_select", "Control choice");
                mess.Add("transs_select", "Choice of transmission");
                mess.Add("control", "Control");
                mess.Add("auto", "Automatically");
                mess.Add("hand", "hand");
                mess.Add("continue_in_game", "To return to game");
                mess.Add("exit_in_garage", "Exit in garage");
                mess.Add("exit_in_game", "Exit");
                mess.Add("scale", "Scale");
                mess.Add("player_in_map", "Players on room");
                mess.Add("player_name", "Name");
                mess.Add("car", "Car");
                mess.Add("awarded", "Earned");
                mess.Add("chat", "Chat");
                mess.Add("enter_text", "Enter your text");
                mess.Add("engine_dont_work", "The engine does not work");
                mess.Add("engine_start", "To start");
                mess.Add("price", "Price");
                mess.Add("sos_desc", "To call on help \n (SOS - signal, audio / on chart / in chat / in running line)");
                mess.Add("reset_cargo_desc", "To cause tow truck \n to initial position (Dumping of freight)");
                mess.Add("remont_hand_desc", "To try to repair independently \n (The repair kit is required) \n Probability: 50%");
                mess.Add("remont_hand2_desc", "To repair independently \n (The repair kit is required) \n Repairs up to 50%");
                mess.Add("respawn_desc", "To call the tow truck to rhemes. zones");
                // The bonus error keys are the same four negative-number keys as in the Russian
                // branch, -1 through -4.
                mess.Add("bonus_error_-1", "The bonus code is already activated");
                mess.Add("bonus_error_-2", "This bonus code does not exist");
                mess.Add("bonus_error_-3", "At this bonus code validity period has expired");
                mess.Add("bonus_error_-4", "Unknown mistake (Address the developer of game)");
                mess.Add("you_will_be_credited", "To you it is added");
                mess.Add("automobil_bonus", "Car");

                // The update prompt, required-update notice and title keys are the same as in the
                // Russian branch.
                mess.Add("new_update_desc", "There was new updating, wish to download it?");
                mess.Add("please_update_ver", "For continuation of game, you need to update game");
                mess.Add("update_title", "Hurrah, updating");

                mess.Add("engine", "Engine");
                mess.Add("engine_desc", "Engine power improvement");
                mess.Add("loading", "Loading");

                // Daily bonus
                mess.Add("everyday_bonus", "Daily bonus");
                mess.Add("everyday_desc", "Come every day and receive daily bonus");
                mess.Add("get_award", "To take away bonus");
                mess.Add("day", "Day");

                // Store
                mess.Add("shop", "Shop");
                // Purchase outcome keys matching the Russian store block, one key per result.
                mess.Add("shop_erorr", "Purchase error");
                mess.Add("shop_erorr_decline", "The payment is rejected");
                mess.Add("show_error_please_repeat", "Purchase error, try later");
                mess.Add("shop_erorr_canceled", "You have denied payment");
                mess.Add("you_are_credited", "To you it is added");

                // Server error
                mess.Add("you_disconnect", "You are disconnected from the server");
                // Possible disconnect reasons in one string, split into lines by \n.
                mess.Add("you_disconnect_desc", "Possible reasons: \n-Weak the Internet of joint \n-Turning of game for long time");

                // Garage
                mess.Add("in_garage", "In garage");
                mess.Add("we_found_prefs", "We have found saves");
                mess.Add("we_found_prefs_desc", "Do you wish to load your last save?");
                mess.Add("load", "Load");

                // Saves
                mess.Add("load_data", "Data loading");
                mess.Add("save_data", "Saving data");
                mess.Add("reset_data", "To start from scratch");
                mess.Add("load_prefs_success", "Data are successfully restored");
                mess.Add("good_game", "Pleasant game");

                // Game info
                mess.Add("cargo_light", "Light");
                mess.Add("cargo_normal", "Middle");
                mess.Add("cargo_heavy", "Heavy");
                mess.Add("cargo_unknown", "Unknown");
                mess.Add("description", "Description");
                mess.Add("cargo_weight", "Load weight");
                mess.Add("cargo_type", "Freight type");
                mess.Add("kg", "KG.");
                mess.Add("pressure", "S.P.C.T.");
                mess.Add("patency", "To flotation ability");
                mess.Add("pressure_desc", "The system of pressure control in tires");
                mess.Add("curr_balance", "Current balance");
                mess.Add("set", "Set");
                mess.Add("needed_components", "Necessary components");
                mess.Add("your_inventory", "Your stock");
                mess.Add("award_for_cargo", "You have received for performance of task");
                mess.Add("exchanger", "Exchanger");
                // The \n escapes split this welcome text into lines, and the double \n leaves an
                // empty line, as in the Russian version.
                mess.Add("first_start_win", "Welcome to game \n open minichart Rather and go to warehouse \n\n of the Pleasant game!");
                mess.Add("build_title", "Construction of design");
                mess.Add("add", "Add");
                mess.Add("first_start_mining", "By means of the got resources, you will be able \nto build various constructions for \n of overcoming obstacles");
                mess.Add("network_error", "There is no Internet");
                mess.Add("please_update_game", "For game on network, update the version of game");

                // Graphics settings
                mess.Add("auto2", "Auto");
                // Graphics level labels. The key hight_graph must be used exactly as spelled,
                // because lookups go by the literal key.
                mess.Add("low_graph", "Low");
                mess.Add("middle_graph", "Middle");
                mess.Add("hight_graph", "Hight");
                // Both confirmation texts end with a trailing space, which is stored as part of
                // the value.
                mess.Add("torespawn_desc", "You are sure that you want to call the tow truck to base? \nAttention: The available freight will be dumped \nFuel will be restored ");
                mess.Add("torespawn_mission_desc", "You are sure that you want to begin task with the beginning? \nAttention: The available freight will be dumped \nFuel will not be restored ");

                // Trailers
                mess.Add("za_trailer", "Award for the trailer");
                mess.Add("zacepit", "To hook");
                mess.Add("zacepit_desc", "Trailer");
                mess.Add("already_pricep", "You already have trailer");

                // Network Cargo
                mess.Add("you_searched_in_box", "You have found in box");
                mess.Add("airdrop_pickuped", "Airdrop has taken away the player");
                mess.Add("airdrop_started", "The plane has taken off and will dump freight soon");

                // Buy cars
                mess.Add("free", "Free");

                // Cheat detect
                mess.Add("detect_cheat", "From your party \n the attempt of breaking by means of SpeedHack Is found");

                // Cargo type
                mess.Add("wood", "Wood");
                mess.Add("other", "Other");
                mess.Add("spring", "Spring");
                mess.Add("metal", "Metal");

                // Network support
                mess.Add("not_found_component", "There are no necessary components");
                // Like the Russian entry, this text states a 50 percent fuel share that nothing in
                // this class applies.
                mess.Add("refuel_support", "At the current player fuel has reached a limit, \n you are ready to give 50% of the fuel to the player?");
                mess.Add("repair_support", "At the current player the car has broken, \n you are ready to help the player?");
                mess.Add("refuel_player_support", "You the player has filled");
                mess.Add("repair_player_support", "You the player has repaired");
                mess.Add("error_nonefuel", "Fuel has reached a limit");
                mess.Add("support_player", "Help to the player");
                mess.Add("supporting", "To help");

                // Minimap symbols
                mess.Add("zapravka", "Gas station (gas station)");
                mess.Add("carier", "Quarry");
                mess.Add("ferma", "Farm");
                mess.Add("village", "Village");
                mess.Add("marketplace", "Marketplace");
                mess.Add("oil", "Oil");
                mess.Add("trailers", "Trailers");
                mess.Add("home_fishing", "Village of fishermen");
                mess.Add("dang_area", "Danger area");
                mess.Add("deatach_trailer", "To unhook the trailer");
                // Winch warnings in English, under the same keys as their Russian counterparts.
                mess.Add("rope_busy", "The winch is already borrowed from this car");
                mess.Add("disable_handbrake", "Switch-off the bench hammer for activation of winch!");

                // Wantedleve layer
                mess.Add("needed_access_level", "{0} level is required");
                // needed_access_level, just above, keeps its {0} slot at the start of the
                // sentence, so string.Format puts the level number first.
                mess.Add("profile", "Profile");

                // Winch
                mess.Add("winch", "Winch");
                mess.Add("winch_desc", "Increase in length of winch");
                mess.Add("k_length", "To length");

                mess.Add("hand_graph", "Manual");

                mess.Add("count_grass", "Quantity of vegetation");
                mess.Add("on.", "On.");
                mess.Add("off.", "Off.");
                mess.Add("global_volume", "General sound");
                mess.Add("music_volume", "Music");
                mess.Add("player_volume", "Voice of players");

                mess.Add("resolution_screen", "Resolution");
                mess.Add("show_fps", "Show FPS");

                mess.Add("hello_select_first_car", "Welcome to game");
                mess.Add("select_first_car_desc", "For a start choose the first car");

                mess.Add("island", "Island");

                mess.Add("join_group_vk", "To join the group");
                mess.Add("vkontakte", "Vkontakte");

                // vkmessage holds the contact invitation in English under the same key.
                mess.Add("vkmessage", "There were problems? Write to us!");

                mess.Add("none", "Unknown");
                mess.Add("farmBox", "Boxes with vegetables");
                mess.Add("fishBox", "Fish");
                // In this branch oilBarrel and oil both hold the text "Oil", while in the Russian
                // branch they differ. Only the key tells them apart.
                mess.Add("oilBarrel", "Oil");
                mess.Add("ironOre", "IronOre");
                mess.Add("sand", "Sand");
                mess.Add("rock", "Rocks");
                mess.Add("manure", "Manure");
                mess.Add("quest", "Quest");
                mess.Add("armyconvert", "Passing");
                mess.Add("note", "Note");
                mess.Add("seeds", "Seeds");
                mess.Add("bonus_auto_boost", "Auto boost");
                mess.Add("bonus_super_boost", "Super boost");
                mess.Add("bomb", "Bomb");
                mess.Add("oversized", "Oversized");

                mess.Add("access_denied", "Access is forbidden");
                // The four mission8_check keys, 0 through 3, carry the same step sequence in
                // English.
                mess.Add("mission8_check0", "To receive the admission on military base, bring to me seeds from the market");
                mess.Add("mission8_check1", "I will give you seeds, but for a start bring note to my old acquaintance who is in career now");
                mess.Add("mission8_check2", "Now return on the market and take away seeds necessary to you");
                mess.Add("mission8_check3", "Return back on farm and give these seeds");
                mess.Add("enter_miltarybase", "For entry on military base you need the admission, you can take it from tractor operators on farm");
                mess.Add("needed_note_exitbase", "For departure from base you need note with the exit visa");

                mess.Add("time_title", "Time available for delivery");
                mess.Add("min", "Min.");
                // sec and "sec." are both present in this branch too, each holding "Sec.".
                mess.Add("sec", "Sec.");

                mess.Add("timeout_title", "Timeout");

                mess.Add("enter_door", "Attention! Gate open");

                mess.Add("fog", "FOG");
                mess.Add("room_name", "Name of the room");

                mess.Add("available_cargo", "Available freight on car");

                mess.Add("quality_water", "Water quality");
                // map_0 and map_1 are the two season names in English. No other map index has a
                // key.
                mess.Add("map_0", "Summer");
                mess.Add("map_1", "Winter");

                mess.Add("total", "Total");

                mess.Add("max_level_donate", "*The maximum possible increase in the level of not more than the 11th");

                mess.Add("guest", "Guest");
                mess.Add("select_auth", "Choose authorization");
                mess.Add("account_linked", "Account linked successfully");
                // Account linking messages in English, under the same keys as the Russian branch.
                mess.Add("account_taken", "This Google account is already linked to another device.");

                mess.Add("set_skin", "Set skin");
                mess.Add("on_select", "To choose");

                mess.Add("screen_saved", "Screenshot saved successfully");
                mess.Add("screen_saved_error", "Error saving screenshot");

                // The last English entry. The break ends the case, and since no default follows,
                // other index values leave the table empty after Clear.
                mess.Add("sens_steer", "Steer sensitivity");
                break;
        }
    }
}
