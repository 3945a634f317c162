/// <summary>
/// Chooses between cloning individually and cloning as a group.
/// </summary>
public enum SplinePathCloneBuilderMode
{
    CloneIndividual,
    CloneGroup,
}
