/*
 * Finds the closest pair of points between two path point collections. The constructor checks
 * every pair, so the getters only return stored results. On ties the first pair found is kept, in
 * A-then-B loop order.
 */
using System.Drawing.Imaging;
using System.Runtime.CompilerServices ;

class NearestPairFinder
{
	private float _bestDistance ;
	private int _bestIndexA ;
	private int _bestIndexB ;
	private readonly int _lengthA ;
	private readonly int _lengthB ;

		internal NearestPairFinder(PathPointCollection pointsA,PathPointCollection pointsB,int lengthA,int lengthB)
		{
			_lengthA = lengthA ;
			_lengthB = lengthB ;
			// Starting at float.MaxValue lets any real distance replace it; if either collection
			// is empty, it stays there and both indexes stay 0.
			_bestDistance = float.MaxValue ;
			FindNearestPair(pointsA,pointsB) ;
		}
		
		void FindNearestPair(PathPointCollection A_0,PathPointCollection A_1)
		{
			for(int k = 0 ; k < A_0.GetCount() ; k++)
			{
				for(int j = 0 ; j < A_1.GetCount() ; j++)
				{
					float d = GeometryHelper.Distance(A_0.GetItem(k).GetLocation(),A_1.GetItem(j).GetLocation()) ;
					if(d < _bestDistance)
					{
					    _bestDistance = d;
					    _bestIndexA = k;
					    _bestIndexB = j;
					}
				}
			}
		}
		
		[SpecialName]
		internal float GetBestDistance()
        {
            return _bestDistance;
        }
		
		[SpecialName]
		internal int GetBestIndexA()
		{
			return _bestIndexA ;
		}
		
		[SpecialName]
		internal int GetBestIndexB()
		{
			return _bestIndexB ;
		}
		
		
		[SpecialName]
		internal int GetLengthA() { return _lengthA; }
		[SpecialName]
		internal int GetLengthB() { return _lengthB; }
}
