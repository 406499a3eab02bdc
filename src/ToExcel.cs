/*
 * Exports the localization table to a semicolon-separated file with the columns code, ru and en.
 * Start loads language 0 and copies it, and CopyEnglish switches to language 1 after 5 seconds and
 * copies that. WriteCsv starts at the same moment and waits 10 seconds, so both copies exist
 * before it writes csvLocalize.csv to the persistent data path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SWS;
using System;

public class ToExcel : MonoBehaviour
{
    string outputText = string.Empty;
    Dictionary<string, string> russian_mess =new Dictionary<string, string>();
    Dictionary<string, string> english_mess = new Dictionary<string, string>();

    private void Start()
    {
        this.outputText = "code;ru;en";

        PlayerPrefs.SetInt("Lang", 0);
        Lang.SelectLang();

       // The values are copied into a separate dictionary so they survive the language switch in
       // CopyEnglish, which reads Lang.mess again.
       foreach(KeyValuePair<string, string> pair in Lang.mess)
        {
            russian_mess[pair.Key] = pair.Value;
        }
        print("Пожалуйста подождите...");
        StartCoroutine(CopyEnglish());
        StartCoroutine(WriteCsv());
    }

    IEnumerator CopyEnglish()
    {
        yield return new WaitForSeconds(5);

        PlayerPrefs.SetInt("Lang", 1);
        Lang.SelectLang();

        foreach (KeyValuePair<string, string> pair in Lang.mess)
        {
            english_mess[pair.Key] = pair.Value;
        }
        print("Завершено 50%");
    }

    IEnumerator WriteCsv()
    {
        yield return new WaitForSeconds(10);

        // Rows follow the Russian keys; a key with no English entry gets only two columns, e.g.
        // "key;text".
        foreach(KeyValuePair<string, string> pair in russian_mess)
        {
            // Escaping newlines keeps each key on one line, in both columns.
            string russianText = pair.Value.Replace("\n", "\\n");
            if (english_mess.ContainsKey(pair.Key))
            {
                outputText += "\n" + pair.Key + ";" + (russianText) + ";" + (english_mess[pair.Key].Replace("\n", "\\n"));
            }
            else
            {
                outputText += "\n" + pair.Key + ";" + (russianText);
            }
        }


        System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "csvLocalize.csv"), this.outputText, System.Text.Encoding.UTF8);
        print ("Сохранено в: " + Application.persistentDataPath);
    }
}
