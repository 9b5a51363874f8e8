/*
 * Holds an odds value, two float lists and a limit.
 */
using System.Collections.Generic;

public struct SpecialMasterInfo
{
    public float odd;
    public List<float> appear;
    public List<float> time;
    public int limiting;
}
