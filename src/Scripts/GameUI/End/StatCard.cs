/*
 * Fills one highlight card for a single player's stat: name, role colour, value, icon, and a title
 * and category line. SetCard shows the value as a formatted time unless the stat is a count. It
 * loads the icon by file name from a StatIcon folder under Resources. The card text is picked at
 * random from the stat's hitRanges, falling back to defaultCardContent when that list is empty.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatCard : StatUI
{
    [SerializeField] private TMP_Text playerName;
    [SerializeField] private TMP_Text count;
    [SerializeField] private TMP_Text title;
    [SerializeField] private TMP_Text categorie;
    [SerializeField] private Image image;

    [SerializeField] private Image elipse;

    public void SetCard(StatPlayerData pData, Stat data)
    {
        // Unknown remains only when pName is null or empty.
        playerName.text = "Unknown";
        SetColor(pData.role);
        if(!string.IsNullOrEmpty(pData.pName))
        {
            playerName.text = pData.pName;
        }
        // When is_count is false the value is a duration and goes through GetTimeWithFormat; when
        // it is true the raw number is printed.
        count.text = !data.is_count ? $"{data.value.GetTimeWithFormat()}" : $"{data.value}";

        // An empty spriteFileName keeps whatever sprite the image already has.
        if(data.spriteFileName != string.Empty)
            image.sprite = Resources.Load<Sprite>("StatIcon/" + data.spriteFileName);

        StatCardContent cardContent = GetLine(data);
        title.text = cardContent.title;
        categorie.text = cardContent.categorie;
    }

    private StatCardContent GetLine(Stat data)
    {
        // Each call draws a new random entry, so the same stat can show different text on
        // different cards; with 3 entries, id is 0, 1 or 2.
        int rangeCount = data.hitRanges.Count;
        if(data.hitRanges.Count > 0)
        {
            int id = Random.Range(0, rangeCount);
            return data.hitRanges[id];
        }
        return data.defaultCardContent;
    }

    /// <summary>
    /// Every text and the ellipse get the same colour for a role; roles that are not listed change
    /// nothing.
    /// </summary>
    protected override void SetColor(ERole role)
    {
        switch (role)
        {
            case ERole.JUDGE:
                playerName.color = judgeColor;
                count.color = judgeColor;
                title.color = judgeColor;
                categorie.color = judgeColor;
                elipse.color = judgeColor;
                break;
            case ERole.PROSECUTOR:
                playerName.color = prosecutorColor;
                count.color = prosecutorColor;
                title.color = prosecutorColor;
                categorie.color = prosecutorColor;
                elipse.color = prosecutorColor;
                break;
            case ERole.DEFENSE:
                playerName.color = defenseColor;
                count.color = defenseColor;
                title.color = defenseColor;
                categorie.color = defenseColor;
                elipse.color = defenseColor;
                break;
            case ERole.WITNESS:
            case ERole.JOURNALIST:
            case ERole.BAILIFF:
            case ERole.JURORS:
                playerName.color = secondaryColor;
                count.color = secondaryColor;
                title.color = secondaryColor;
                categorie.color = secondaryColor;
                elipse.color = secondaryColor;
                break;
        }
    }
}
