/// <summary>
/// Six body parts, head and body first, then left-right pairs of limbs.
/// </summary>
public enum FleshPart
{
    Head,
    Body,
    LeftArm,
    RightArm,
    LeftLeg,
    RightLeg,
};
