namespace PELNEZA
{
    public static partial class EnumExtentions
    {
        /// <summary>
        /// One step of a square spiral over (u, v): moves one step of stepU or stepV in the
        /// direction, counts it, and after `spiral` steps turns clockwise (NE, SE, SW, NW) and
        /// starts the count again. Every second turn, on turning to NW or SE, the leg grows by
        /// one, so legs run 1, 1, 2, 2, 3, 3 ... Returns the direction of the next step.
        /// </summary>
        public static Direction CalculateNext(Direction direction, ref int u, ref int v, ref int count, ref int spiral, int stepU, int stepV)
        {
            Direction next;
            switch (direction)
            {
                case Direction.NE:
                    v -= stepV;
                    next = Direction.SE;
                    break;
                case Direction.SE:
                    u += stepU;
                    next = Direction.SW;
                    break;
                case Direction.SW:
                    v += stepV;
                    next = Direction.NW;
                    break;
                case Direction.NW:
                    u -= stepU;
                    next = Direction.NE;
                    break;
                default:
                    return direction;
            }

            count++;
            if (count < spiral)
            {
                return direction;
            }

            count = 0;
            if (next == Direction.NW || next == Direction.SE)
            {
                spiral++;
            }
            return next;
        }
    }
}
