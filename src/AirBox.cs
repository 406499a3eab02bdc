/*
 * Controls a parachuted supply crate: it sinks at a fixed slow speed until it touches terrain or a
 * player. The first touch by the local player hands its randomly rolled wood and silver reward to
 * the Airdrop component on the MAIN object. The master client removes the networked crate five
 * minutes after it appears.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using M8;
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class AirBox : MonoBehaviour
{
    private Rigidbody rigidbodyThis;
    private bool isAir;

    private int awardSilver;
    private int awardGold;
    private List<PrefabManager.Types> awardComponents = new List<PrefabManager.Types>();

    [SerializeField]
    private bool dontPick;
    private float timerDestroy;

    void Awake()
    {
        // Lifetime deadline of 300 seconds from creation, checked in Update.
        timerDestroy = Time.time + 5 * 60;
    }

    void Start()
    {
        rigidbodyThis = GetComponent<Rigidbody>();
        isAir = true;
        GenerateAward();
    }

    void GenerateAward()
    {
        PrefabManager.Types awardIsWood = new PrefabManager.Types();
        awardIsWood.typeComponent = PrefabManager.TypeComponent.wood;
        // Integer Random.Range excludes the upper bound, so this gives 1 to 9 wood and 500 to 999
        // silver.
        awardIsWood.count = Random.Range(1, 10);
        awardComponents.Add(awardIsWood);

        awardSilver = Random.Range(500, 1000);
        awardGold = 0;
    }

    void Update()
    {
        if (isAir)
        {
            // Velocity is overwritten every frame, so the crate falls at a steady 0.4 units per
            // second.
            rigidbodyThis.velocity = Vector3.up * -0.4f;
        }

        if((PhotonNetwork.IsMasterClient) && (Time.time > timerDestroy))
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        switch (collision.gameObject.tag)
        {
            case "Terrain":
                isAir = false;
                transform.Find("Parachute").gameObject.SetActive(false);
                break;
            case "Player":
                if (!dontPick)
                {
                    isAir = false;
                    transform.Find("Parachute").gameObject.SetActive(false);
                    GameObject.Find("MAIN").GetComponent<Airdrop>().GenerateAwardWin(awardComponents, awardSilver, awardGold);
                    // Set after awarding so that later touches by the player give nothing.
                    dontPick = true;
                }
                break;
            case "PlayerMP":
                isAir = false;
                transform.Find("Parachute").gameObject.SetActive(false);
                dontPick = true;
                break;
        }
    }
}
