using System;

/// <summary>
/// One finished competition of the player, sent as JSON by new_comp.
/// </summary>
[Serializable]
public class history
{
    public string user_id;
    public string competition_id;
    public string start_time;
    public string time;
    public string rank;
}
