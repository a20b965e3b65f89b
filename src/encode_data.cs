/// <summary>
/// Item values (score, coin, gem, live) are kept in PlayerPrefs and sent to the server only in
/// this form. encode multiplies by an odd number modulo 2^32, so every int has exactly one code,
/// 0 stays 0 and decode multiplies by the inverse to get the value back.
/// </summary>
public class encode_data
{
    const int Key = 0x5bd1e995;
    const int Key_inverse = unchecked((int)0xe59b19bd);

    public int encode(int value)
    {
        return unchecked(value * Key);
    }

    public int decode(int value)
    {
        return unchecked(value * Key_inverse);
    }
}
