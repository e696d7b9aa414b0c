namespace Common.Validation
{
   public class StringValidation
   {
      //https://en.wikipedia.org/wiki/ASCII
      //%x00-1F %x20-7E %x7F
      //Control / Printable / DEL
      //00-1F(32) / 20-7E(95) / 7F(1)
      public static bool ContainPrintableAsciiCharactersOnly(string strValue)
      {
         if (strValue is null) return false;
         // Accepts only 0x20 (space) through 0x7E (tilde); control characters, DEL and all
         // non-ASCII fail. An empty string passes.
         foreach (char c in strValue)
            if (c < ' ' || c > '~') return false;
         return true;
      }
   }
}
