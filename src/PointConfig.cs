/*
 * Holds point rewards parsed from one comma-separated string and finds the points a cleared level
 * earns for its medal. Load reads four scalar rewards in order. It then reads a counted list of
 * level ranges, each with three medal values, and a counted list of second/point pairs, clearing
 * both lists before refilling them.
 */
using System.Collections.Generic;

public class PointConfig {
    /// <summary>
    /// The range covers start to end, both inclusive, and point is indexed 0 gold, 1 silver, 2
    /// bronze.
    /// </summary>
    public struct EarnPoint {
        public int start, end;
        public int[] point;

        public EarnPoint(int start, int end, int pointGold, int pointSilver, int pointBronze) {
            this.start = start;
            this.end = end;

            point = new int[3];
            point[0] = pointGold;
            point[1] = pointSilver;
            point[2] = pointBronze;
        }
    }

    public List<EarnPoint> EarnPoints = new List<EarnPoint>();

    public struct SecondPoint {
        public int second, point;
        public SecondPoint(int second, int point) {
            this.second = second;
            this.point = point;
        }
    }

    public List<SecondPoint> SecondPoints = new List<SecondPoint>();

    /// <summary>
    /// These defaults hold only until Load replaces them.
    /// </summary>
    public int RewardPoint = 200;
    public int RewardClickPoint = 200;
    public int InvitePoint = 400;
    public int InviteReceivePoint = 1000;

    public void Load(string value) {
        int index = 0;

        string[] tokens = value.Split(',');

        RewardPoint = int.Parse(tokens[index++]);
        RewardClickPoint = int.Parse(tokens[index++]);
        InvitePoint = int.Parse(tokens[index++]);
        InviteReceivePoint = int.Parse(tokens[index++]);
        
        int count = int.Parse(tokens[index++]);
        EarnPoints.Clear();
        // Each range uses five tokens, so "2,1,10,30,20,10,11,20,40,30,20" gives two ranges: 1-10
        // with 30/20/10 and 11-20 with 40/30/20.
        for (int i = 0; i < count; i++) {
            EarnPoints.Add(new EarnPoint(
                int.Parse(tokens[index]), int.Parse(tokens[index + 1]),
                int.Parse(tokens[index + 2]), int.Parse(tokens[index + 3]), int.Parse(tokens[index + 4])
            ));
            index += 5;
        }

        SecondPoints.Clear();
        count = int.Parse(tokens[index++]);
        for (int i = 0; i < count; i++) {
            SecondPoints.Add(new SecondPoint(int.Parse(tokens[index]), int.Parse(tokens[index + 1])));
            index += 2;
        }
    }

    /// <summary>
    /// 메달 포인트
    /// </summary>
    public int GetLevelSuccessEarnPoint(int level, Level.MedalType medal) {
        // The first matching range wins, so where ranges overlap the earlier one applies. The
        // medal's integer value minus one picks the slot, so value 1 maps to point[0]. A level in
        // no range earns 1.
        for (int i = 0; i < EarnPoints.Count; i++) {
            if (level >= EarnPoints[i].start && level <= EarnPoints[i].end) {
                return EarnPoints[i].point[(int)medal - 1];
            }
        }

        return 1;
    }
}
