public static class GlobalVariable
{
    // The ad service's game id; the real one is not known, so it is left empty.
    public static string adsGameId = "";
}
