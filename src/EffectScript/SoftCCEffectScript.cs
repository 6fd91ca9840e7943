/*
 * Crowd-control effect with only base EffectScript behaviour; asking for its description throws.
 */
using System;

public class SoftCCEffectScript : EffectScript
{
    public override string GetEffectEffect()
    {
        throw new NotImplementedException();
    }
}
