/*
 * Loads level002 directly from its data path and checks what the level object builds from it. This
 * covers the entities sorted into layers, the view hierarchy and depth order, the spot graph and
 * its paths, the features on objects (click costs and actions, animation finishing, timers, worker
 * bases, impassable-path marks) and a save-and-reload round trip. Each test starts with
 * Frames.start and finds entities by interaction name across every layer. Event listeners are
 * registered before the load or click that fires them and are unlistened afterward.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Settings;
using Behaviours;
using e;
using LevelEditing;
using ni.algo.graph;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.serialization;
using ni.utils.str;
using UnityEngine;
using Xunit;
using static Program.Tests.ActionTests;

namespace Program.Tests
{
	public class LevelObjectTests
	{
		/// <summary>
		/// Walks the layers from 0 up to the feature-flag layer count and returns the first entity
		/// with that interaction name, or null if none has it. When a name appears twice, the lower
		/// layer wins.
		/// </summary>
		private static GameEntity entityNamed(EELevelObject level, string objectName)
		{
			for (int layer = 0; layer < FeatureFlags.getLayersCount(); layer++)
				foreach (GameEntity entity in level.getEntities(layer))
					if (entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName() == Str.create(objectName))
						return entity;
			return null;
		}

		/// <summary>
		/// Writes a level logic variable directly, without any click or cost.
		/// </summary>
		private static void setVariable(string name, float value)
		{
			GameContext.logicManager.getVariable(Str.create(name)).setValue(value);
		}

		/// <summary>
		/// Gives the interaction names of a layer's entities in the layer's own order; it is used
		/// to compare layers before and after a reload.
		/// </summary>
		private static List<string> layerNames(EELevelObject level, int layer)
		{
			return level.getEntities(layer).Select(entity => entity.getComponent<InteractionComponent>(InteractionComponent.TypeId).getName().String).ToList();
		}

		[Fact]
		public void LevelObjectsStandInTheirLayersOnALinkedSpotGraph()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");

			// Layer 1 keeps the order of the level's objects. Layer 0 holds the sun first,
			// alongside the 22 spot markers.
			Assert.Equal(new[] { "clock", "house", "rescuebase", "well", "tree" }, layerNames(level, 1));
			Assert.Equal("sun", layerNames(level, 0)[0]);
			Assert.Equal(22, layerNames(level, 0).Count(objectName => objectName == "spot"));
			GameEntity house = entityNamed(level, "house");
			BaseObject view = house.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			// The house's view is parented to the grid layer and placed at (0, -1.5); its z is
			// left to the layer ordering.
			Assert.Same(level.GridgroundLayer, view.Parent);
			Assert.Equal(new Vector3(0f, -1.5f, view.transform.localPosition.z), view.transform.localPosition);
			Assert.Equal(1, house.getComponent<LayerState>(LayerState.TypeId).layerNumber);
			// Later in the layer (lower on the screen) is nearer the camera; the next layer is nearer still.
			List<GameEntity> middle = level.getEntities(1);
			Assert.True(middle[4].getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).z < middle[0].getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).z);
			Assert.True(middle[0].getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).z < level.getEntities(0)[0].getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).z);

			Graph<SpotNode> graph = level.getSpotGraph();
			// Each of the 22 spot objects gives one graph node.
			Assert.Equal(22, graph.getNodesCount());
			// The nearest spot to (0.1, -1.9) is the one at (0, -2), and it has two linked
			// neighbours.
			Spot near = level.findNearestSpot(new Vector3(0.1f, -1.9f, 0f));
			Assert.Equal(new Vector3(0f, -2f, 0f), (Vector3)(Vector2)near.mySpotData.myPosition);
			Assert.Equal(2, graph.getNode(near.mySpotData).getChildren().Count);

			Spot left = level.findNearestSpot(new Vector3(-4f, -2f, 0f));
			Spot right = level.findNearestSpot(new Vector3(4f, -2f, 0f));
			Spot isolated = level.findNearestSpot(new Vector3(6f, -2f, 0f));
			// Node states are cleared before each search, so states left by the previous search do
			// not carry over.
			graph.clearNodeStates();
			// A blocked spot costs 10000 instead of 1, so the search only goes through it when
			// there is no other way. The 21-node path from left to right therefore holds exactly
			// one blocked spot.
			List<Node<SpotNode>> path = WaveSearch<SpotNode>.findPath(graph.getNode(left.mySpotData), graph.getNode(right.mySpotData), spot => spot.isBlocked() ? 10000 : 1, new List<Node<SpotNode>>());
			Assert.Equal(21, path.Count);
			// The tree blocks the spot under it: the way right exists but cannot be walked.
			Assert.Single(path, node => node.getValue().isBlocked());
			// The whole path, with one more node appended, is impassable, while its first 10 nodes
			// are passable. The blocked spot therefore lies beyond them.
			Assert.False(ni.game.logic.workqueue.WorkerBaseFeature.isPathPassable(path.Concat(new[] { new Node<SpotNode>(new SpotNode(null, true)) }).ToList()));
			Assert.True(ni.game.logic.workqueue.WorkerBaseFeature.isPathPassable(path.Take(10).ToList()));
			graph.clearNodeStates();
			// With unit costs, the spot at (6, -2) still cannot be reached, so findPath gives
			// null.
			Assert.Null(WaveSearch<SpotNode>.findPath(graph.getNode(left.mySpotData), graph.getNode(isolated.mySpotData), spot => 1, new List<Node<SpotNode>>()));
		}

		[Fact]
		public void ClickOnAnObjectPaysItsCostAndRunsItsActions()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");
			GameEntity house = entityNamed(level, "house");
			List<DoActionsEvent> done = new List<DoActionsEvent>();
			IListenerHolder holder = GameContext.eventBus.registerListener<DoActionsEvent>(evt => done.Add(evt));
			BaseObject view = house.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject();
			// The click point is projected into screen coordinates from 0.8 above the house view's
			// origin.
			Vector3 screen = Camera.main.WorldToScreenPoint(view.transform.position + new Vector3(0f, 0.8f, 0f));

			// With 20 wood, the repair takes 10 wood and adds 25 money: wood goes 20→10 and money
			// 0→25.
			setVariable("wood", 20f);
			setVariable("money", 0f);
			EngineHost.click(screen.x, screen.y);
			Assert.Equal(10f, variable("wood"));
			Assert.Equal(25f, variable("money"));
			Assert.Same(house, done.Single().entity);
			Assert.Equal(Str.create("repair"), done.Single().feature.getName());

			// With 5 wood, fewer than the 10 it costs, the click takes nothing and runs no
			// actions, so the event count stays at one.
			setVariable("wood", 5f);
			EngineHost.click(screen.x, screen.y);
			holder.unlisten();
			Assert.Equal(5f, variable("wood"));
			Assert.Equal(25f, variable("money"));
			Assert.Single(done);
		}

		[Fact]
		public void FinishingAnAnimationCallsBackWhenItsSequenceEnds()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");
			GameEntity house = entityNamed(level, "house");
			AnimationFinalizer finalizer = house.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
			int calls = 0;
			// The first Finish starts finalizing. The second Finish, called while still
			// finalizing, never calls back, which is why calls ends at 1 and not 11.
			finalizer.Finish(() => calls++);
			Assert.True(finalizer.IsFinalizing());
			finalizer.Finish(() => calls += 10);
			// idle0 has 8 frames at 10 a second: it ends within 40 frames of 20 ms.
			Assert.InRange(Frames.until(() => calls > 0), 1, 40);
			Assert.Equal(1, calls);
			Assert.False(finalizer.IsFinalizing());

			// With the view inactive, Finish calls back at once with no frame stepped, so calls
			// goes from 1 to 2.
			house.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getBaseObject().setActive(false);
			finalizer.Finish(() => calls++);
			Assert.Equal(2, calls);
		}

		[Fact]
		public void TimerFeatureRunsItsActionsEachTimeItEnds()
		{
			Frames.start();
			Frames.loadLevel("Data/Levels/level002");
			// Food is reset to 0 and the timer adds 1 each time it ends. The gap between the first
			// and second tick is 25 frames, half a second at 20 ms a frame.
			setVariable("food", 0f);
			Frames.until(() => variable("food") == 1f);
			Assert.Equal(25, Frames.until(() => variable("food") == 2f));
		}

		[Fact]
		public void WorkerBaseRegistersWithTheWorkQueue()
		{
			Frames.start();
			List<WorkerBaseFeatureEvent> bases = new List<WorkerBaseFeatureEvent>();
			// Registered before the load, so the base registration made while loading is heard;
			// level002 has exactly one base.
			IListenerHolder holder = GameContext.eventBus.registerListener<WorkerBaseFeatureEvent>(evt => bases.Add(evt));
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");
			holder.unlisten();
			WorkerBaseFeatureEvent registered = bases.Single();
			Assert.Same(entityNamed(level, "rescuebase"), registered.myWorker);
			Assert.Contains(registered.myWorkerBaseFeature, UnitWorkQueue.getWorkerBases(SystemStrings.str_worker));
			Assert.Same(registered.myWorker, registered.myWorkerBaseFeature.myWorkerBaseEntity);
			// A base of a level that is gone is no longer registered.
			Frames.loadLevel("Data/Levels/level002");
			Assert.Single(UnitWorkQueue.getWorkerBases(SystemStrings.str_worker));
		}

		[Fact]
		public void ImpassablePathIsMarkedForASecond()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");
			WorkerBaseFeature workerBase;
			// findPathTo gives the path from a worker base to the well, and gives the chosen base
			// through the out parameter.
			List<Node<SpotNode>> path = WorkerBaseFeature.findPathTo(entityNamed(level, "well"), out workerBase, SystemStrings.str_worker);
			Assert.NotNull(workerBase);
			Assert.False(WorkerBaseFeature.isPathPassable(path));

			// True means marks were drawn: children named wrongpoint in the grid layer, one for
			// each path node.
			Assert.True(WorkerBaseFeature.showImpassablePath(path, workerBase));
			System.Func<int> marks = () => level.GridgroundLayer.getChildren().Count(child => child.name == "wrongpoint");
			// All marks are present after 10 frames and gone by 55 frames (1.1 s).
			EngineHost.step(10);
			Assert.Equal(path.Count, marks());
			EngineHost.step(45);
			Assert.Equal(0, marks());

			// The path to the house is passable, so nothing is shown and false is returned.
			Assert.False(WorkerBaseFeature.showImpassablePath(WorkerBaseFeature.findPathTo(entityNamed(level, "house"), out workerBase, SystemStrings.str_worker), workerBase));
		}

		[Fact]
		public void SerializedLevelLoadsBackTheSameObjects()
		{
			Frames.start();
			EELevelObject level = Frames.loadLevel("Data/Levels/level002");
			JsonSerializer written = new JsonSerializer();
			level.serialize(written);
			// A fresh folder named with a GUID under the temp path, so repeated runs do not
			// collide. The finally block deletes it together with its contents.
			string directory = Path.Combine(Path.GetTempPath(), "tempLevel" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			string file = Path.Combine(directory, "level.txt");
			File.WriteAllText(file, written.serialize());
			// The names of layers 0 to 2 are read from the first load before the saved copy is
			// loaded.
			List<List<string>> names = Enumerable.Range(0, 3).Select(layer => layerNames(level, layer)).ToList();
			try
			{
				EELevelObject loaded = Frames.loadLevel(file, true);
				for (int layer = 0; layer < 3; layer++)
					Assert.Equal(names[layer], layerNames(loaded, layer));
				// Decor flags and cleanup components survive the round trip: the decor sun has no
				// ActionCleanupComponent, while the house has one.
				Assert.True(entityNamed(loaded, "sun").getComponent<InteractionComponent>(InteractionComponent.TypeId).isDecor);
				Assert.Null(entityNamed(loaded, "sun").getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId));
				Assert.NotNull(entityNamed(loaded, "house").getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId));
				Assert.Equal(22, loaded.getSpotGraph().getNodesCount());
				// The level number 2 comes back from the saved data, although the file is named
				// level.txt.
				Assert.Equal(2, loaded.getLevelNum());
			}
			finally
			{
				Directory.Delete(directory, true);
			}
		}
	}
}
