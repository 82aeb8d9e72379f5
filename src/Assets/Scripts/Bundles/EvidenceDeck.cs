/*
 * A named deck of proofs, with a writer and reader for Mirror messages. A leading bool marks null,
 * then the name, the validity flag and the proofs follow. ReadItem must read the same fields in
 * the same order, or every later field is misread.
 */
using System;
using Mirror;

[Serializable]
public class EvidenceDeck
{
    public string deckName;
    public bool isValid;
    public ProofStruct[] proofs;
}

public static class EvidenceDeckSerializer
{
    public static void WriteItem(NetworkWriter writer, EvidenceDeck deck)
    {
        writer.WriteBool(deck != null);
        if (deck == null)
            return;

        writer.WriteString(deck.deckName);
        writer.WriteBool(deck.isValid);
        writer.WriteArray(deck.proofs);
    }

    public static EvidenceDeck ReadItem(NetworkReader reader)
    {
        if (!reader.ReadBool())
            return null;

        return new EvidenceDeck()
        {
            deckName = reader.ReadString(),
            isValid = reader.ReadBool(),
            proofs = reader.ReadArray<ProofStruct>()
        };
    }
}
