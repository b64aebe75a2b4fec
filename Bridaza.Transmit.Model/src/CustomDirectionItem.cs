/*
 * Describes the five folder paths (in, out, fail, temp and sent box) used by one system,
 * identified by sysId and sysTitle, and checks them against each other. IsComplete tests that all
 * five are set. IsCross reports when two of this item's own paths coincide. IsCrossWith reports
 * when another item's paths overlap these. Both comparisons lower-case every path first, so a null
 * path makes them throw; IsComplete is the check that rules this out.
 */
using System.Collections.Generic;
 
 
using System.Text;
using System.Diagnostics;

namespace Bridaza.Transmit.Model
{
    public class CustomDirectionItem
    {
        public string sysId
        {
            get;
            set;
        }

        public string sysTitle
        {
            get;
            set;
        }

        public string inBoxPath
        {
            get;
            set;
        }

        public string outBoxPath
        {
            get;
            set;
        }

        public string failBoxPath
        {
            get;
            set;
        }

        public string tempBoxPath
        {
            get;
            set;
        }

        public string sentBoxPath
        {
            get;
            set;
        }

        public bool IsComplete
        {
            get {

                // Empty strings count as missing just like null.
                return !string.IsNullOrEmpty(outBoxPath) && !string.IsNullOrEmpty(inBoxPath) && !string.IsNullOrEmpty(failBoxPath) && !string.IsNullOrEmpty(tempBoxPath)
                    && !string.IsNullOrEmpty(sentBoxPath);
            }
        }

        public bool IsCross
        {
            get {

                // The set drops duplicates, so five distinct lower-cased paths give Count 5; if in
                // and out box are both "D:\Box" and "d:\box", the count is 4 and the result is
                // true.
                var hsetPath = new Org.BouncyCastle.Utilities.Collections.HashSet();
                hsetPath.Add(outBoxPath.ToLower());
                hsetPath.Add(inBoxPath.ToLower());
                hsetPath.Add(failBoxPath.ToLower());
                hsetPath.Add(tempBoxPath.ToLower());
                hsetPath.Add(sentBoxPath.ToLower());


                if (hsetPath.Count != 5)
                {
                    return true;
                }
                return false;
            }
        }


        public bool IsCrossWith(CustomDirectionItem item)
        {

            var sb = new StringBuilder();
            // The five paths are joined with no separator, and each of item's paths is then
            // searched for as a substring of that text. A path that is a prefix of one here, such
            // as "d:\box" against "d:\box2", therefore counts as crossing, and an empty path in
            // item matches anything.
            sb.Append(inBoxPath.ToLower()).Append(outBoxPath.ToLower()).Append(failBoxPath.ToLower()).Append(tempBoxPath.ToLower())
                .Append(sentBoxPath.ToLower());
            var cross = sb.ToString();

            Debug.WriteLine(cross);
            if (cross.Contains(item.inBoxPath.ToLower()) || cross.Contains(item.outBoxPath.ToLower()) || cross.Contains(item.failBoxPath.ToLower()) || cross.Contains(item.tempBoxPath.ToLower())
                || cross.Contains(item.sentBoxPath.ToLower()))
            {
                return true;
            }
            return false;
        }

 

    }
}
