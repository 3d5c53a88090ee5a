using UnityEngine;

public class Bezier
{
	/***************************************************************
	 * 다항 곡선을 이루는 Vector3들의 점과 0~1사이의 비율값으로
	 * 해당 비율의 Vector3상의 위치를 계산하는 함수 
	 * @param 다항 곡선을 이루는 Vector3들의 점
	 * @param 하나의 직선에서의 0~1사이의 비율
	 * @return 해당 비율의 Vector3상의 위치
	 ***************************************************************/
	public static Vector3 GetPosition(Vector3[] p, float mu)
	{
		return GetPosition(p, p.Length - 1, mu);
	}
	
	/***************************************************************
	 * 다항 곡선을 이루는 Vector3들의 점과 0~1사이의 비율값으로
	 * 해당 비율의 Vector3상의 위치를 계산하는 함수
	 * @param 다항 곡선을 이루는 Vector3들의 점
	 * @param 이루어진 점의 개수 (점의 개수 -1은 이전 과정에서 한번의 다항 곡선을 통해 나온 결과 수이다)
	 * @param 하나의 직선에서의 0~1사이의 비율
	 * @return 해당 비율의 Vector3상의 위치
	 ***************************************************************/
	public static Vector3 GetPosition(Vector3[] p, int n, float mu)
	{
		if (mu >= 1.0f) return p[n];
		int k;
		float blend, muk, munk;
		Vector3 b = Vector3.zero;
		
		muk = 1.0f;
		munk = Mathf.Pow(1 - mu, n);
		
		for (k = 0; k <= n; k++)
		{
			int nn = n;
			int kn = k;
			int nkn = n - k;
			blend = muk * munk;
			muk *= mu;
			munk /= (1.0f - mu);
			while (nn >= 1)
			{
				blend *= nn;
				nn--;
				if (kn > 1)
				{
					blend /= kn;
					kn--;
				}
				if (nkn > 1)
				{
					blend /= nkn; 
					nkn--;
				}
			}
			b.x += p[k].x * blend;
			b.y += p[k].y * blend;
			b.z += p[k].z * blend;
		}
		
		return b;	
	}
}
