using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Список игроков, которые сейчас говорят в голосовом чате (на объекте MAIN).
/// Строки добавляет и убирает CheckSpeaker каждого удалённого игрока.
/// </summary>
public class VoiceManager : MonoBehaviour
{
    [SerializeField] Transform contentVoice;
    // Строка списка, с дочерним "name" (Text)
    [SerializeField] GameObject prefabVoice;

    // Строки по номеру игрока (ActorNumber)
    Dictionary<int, GameObject> voiceList = new Dictionary<int, GameObject>();

    public void AddVoiceList(int actorNumber, string nickName)
    {
        // Один игрок - одна строка
        if (voiceList.ContainsKey(actorNumber))
        {
            return;
        }

        GameObject line = Instantiate(prefabVoice);
        line.transform.SetParent(contentVoice, false);
        line.transform.Find("name").GetComponent<Text>().text = nickName;
        voiceList.Add(actorNumber, line);
    }

    public void RemoveVoiceList(int actorNumber)
    {
        GameObject line;
        if (voiceList.TryGetValue(actorNumber, out line))
        {
            Destroy(line);
            voiceList.Remove(actorNumber);
        }
    }
}
