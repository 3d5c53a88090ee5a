/*
 * What the game scene's inspector wires into MapTools: blank prefabs of a room for each BGType, a
 * lane for each LaneType and an obstacle for each Obstacle.ObstacleType (its body and target are
 * blank children, the shutter types have three shutters), and the parent the rooms are made under.
 */
using System;
using UnityEngine;

public static class MapPrefabs
{
	public static void Wire(MapTools tools)
	{
		GameObject[] rooms = new GameObject[Enum.GetValues(typeof(BGType)).Length];
		for (int i = 0; i < rooms.Length; i++) rooms[i] = Host.Prefab(Make.Go(((BGType)i).ToString()));
		GameObject[] lanes = new GameObject[Enum.GetValues(typeof(LaneType)).Length];
		for (int i = 0; i < lanes.Length; i++) lanes[i] = Host.Prefab(Make.Go(((LaneType)i).ToString()));

		GameObject[] obstacles = new GameObject[Enum.GetValues(typeof(Obstacle.ObstacleType)).Length];
		for (int i = 0; i < obstacles.Length; i++)
		{
			obstacles[i] = Host.Prefab(Make.Go(((Obstacle.ObstacleType)i).ToString()));
			Obstacle obstacle = Make.Add<Obstacle>(obstacles[i]);
			obstacle._type = (Obstacle.ObstacleType)i;
			Transform[] shutters = new Transform[obstacle._type >= Obstacle.ObstacleType.SHUTTER_1 ? 3 : 0];
			for (int j = 0; j < shutters.Length; j++) shutters[j] = Make.Go("Shutter" + j, obstacles[i].transform).transform;
			Host.Set(obstacle, "_shutter", shutters);
		}

		Host.Set(tools, "_backgroundList", rooms);
		Host.Set(tools, "_laneList", lanes);
		Host.Set(tools, "_obstacleList", obstacles);
		Host.Set(tools, "_backgroundParents", Make.Go("Backgrounds", tools.transform.parent));
		// The frame data's targets are world positions 60 ahead of the obstacles' own (MapTools.convertFrame).
		tools.transform.localPosition = new Vector3(0, 0, 60);
	}
}
