/*
 * Save form of a character's traits: TraitData wraps a list of TraitSaveClass entries, each
 * pairing a trait ID with its selection.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TraitData
{
    public List<TraitSaveClass> traitSaveList;

    public TraitData(List<TraitSaveClass> traitSaveList)
    {
        this.traitSaveList = traitSaveList;
    }
}

[Serializable]
public class TraitSaveClass
{
    public int traitID;
    public int selection; // the trait's rank

    public TraitSaveClass(int traitID, int selection)
    {
        this.traitID = traitID;
        this.selection = selection;
    }
}
