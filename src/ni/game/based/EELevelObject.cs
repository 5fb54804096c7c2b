/*
 * Holds a level's game entities in one ordered list per draw layer and turns each list's order
 * into z values. It also links nearby spots into a graph and saves and loads the layers as JSON.
 * Loading runs in two stages. _unSerializeImpl builds entities through createEntity, adds them to
 * layers, sorts them by YOrderComparer and sets z. onLoaded then defers initAfterLoading, which
 * collects spot entities, builds the graph, attaches blockers to their nearest spots, builds level
 * tasks and weather listeners from triggers, and hooks click tweens. Production speed boosts are
 * tracked per label, both in a list of boosted features and in a listener that boosts entities
 * that get the label later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using a;
using App.Settings;
using Behaviours;
using C;
using e;
using LevelEditing;
using ni.algo.graph;
using ni.animation;
using ni.animation.mesh;
using ni.events;
using ni.game.based.messages;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using Synchronization;
using UnityEngine;
using ni.utils.draw;
using ni.utils.math;
using ni.utils.debug;

namespace ni.game.based
{
	/// <summary>
	/// Level object whose entities live in per-layer lists; an entity's list position decides its
	/// z, and its LayerState.layerNumber must always name the list it is in.
	/// </summary>
	public class EELevelObject : LevelObject
	{
		/// <summary>
		/// Stays null until initAfterLoading fills it with every entity that has a SpotComponent;
		/// buildGraph and findNearestSpot read it.
		/// </summary>
		private EntityCollection<Entity> mySpots;
		/// <summary>
		/// Parent object for the spot graph debug lines; buildGraph destroys it and creates a new
		/// one on each call.
		/// </summary>
		private BaseObject myTechnicalObject;
		/// <summary>
		/// Set once _spots and _spotsPositions are filled; after that, findNearestSpot does not
		/// read mySpots again.
		/// </summary>
		private bool isSpotInfoInited;

		private static readonly Str str_BlockedSpot = Str.create("BlockedSpot");
		
		public static float myCharacterRunSpeedCoeff = 1;
		public static float myCharacterJobSpeedCoeff = 1;

		public static float myWorkerRunSpeedCoeff = 1;
		public static float myWorkerJobSpeedCoeff = 1;

		/// <summary>
		/// One list per layer; an entity later in a list gets a smaller z from updateZOrder, so
		/// "up" and "top" in the move methods mean toward the end of the list.
		/// </summary>
		private readonly List<GameEntity>[] myGameObjects = initialiseLayers();
		private readonly Graph<SpotNode> myGraph = new Graph<SpotNode>();

		/// <summary>
		/// Depth between layer bases: with 4 layers this is 25, so layer 2 starts at z = -50.
		/// </summary>
		private readonly float LAYERS_DISTANCE = (100.0f / FeatureFlags.getLayersCount());

		private readonly List<Task> myTasks = new List<Task>();

		/// <summary>
		/// Cache of each spot at the same index as mySpots, filled on the first findNearestSpot
		/// call; _spotsPositions holds the matching positions.
		/// </summary>
		private readonly BoolFlagSet<Spot> _spots = new BoolFlagSet<Spot>(8);
		private readonly BoolFlagSet<Vector2> _spotsPositions = new BoolFlagSet<Vector2>(8);


		/// <summary>
		/// One AddLabelActionEvent listener per boost label, created on the first non-1 boost and
		/// switched on and off afterwards instead of being registered again.
		/// </summary>
		private readonly KeyedMap<Str, IListenerHolder> myAddLabelListeners =
			new KeyedMap<Str, IListenerHolder>();

		/// <summary>
		/// Features whose timerCoeff is driven by the boost for each label;
		/// applyProductionSpeedBooster rewrites their coefficients on every call.
		/// </summary>
		private readonly KeyedMap<Str, List<FeatureBase>> myFeaturesUnderBoostProductionSpeed =
			new KeyedMap<Str, List<FeatureBase>>();

		/// <summary>
		/// Runs from the field initializer, so the layer count is read from FeatureFlags when the
		/// object is constructed, and every layer starts as an empty list.
		/// </summary>
		private static List<GameEntity>[] initialiseLayers()
		{
			List<GameEntity>[] layers = new List<GameEntity>[FeatureFlags.getLayersCount()];
			for (int i = 0; i < FeatureFlags.getLayersCount(); i++)
			{
				layers[i] = new List<GameEntity>();
			}
			return layers;
		}

		public Graph<SpotNode> getSpotGraph()
		{
			return myGraph;
		}

		/// <summary>
		/// Rebuilds the spot graph from mySpots, which must already be set. Node i is compared only
		/// with nodes 0..i-1, so each pair is checked once. Two spots are linked both ways when
		/// their radii add up to more than their distance. For example, radii 0.5 and 0.4 link at
		/// distance 0.8 but not at 0.9, because the test is strict.
		/// </summary>
		public void buildGraph()
		{
			myGraph.clear();
			// SpotNode blockers are cleared along with the graph, so blockers have to be attached
			// again afterwards, as initAfterLoading does.
			SpotNode.clearBlockers();

			int nodesCount =  mySpots.size();
			for (int i = 0; i < nodesCount; ++i)
			{
				Entity spotObj = mySpots.get(i);
				Node<SpotNode> node = myGraph.addNode(new SpotNode(spotObj, false));
				Vector2 position = node.getValue().myPosition;
				int spotType = node.getValue().Spot.myType;
				float farestNode = node.getValue().myRadius;

				for (int j = 0; j < i; ++j)
				{
					Node<SpotNode> comparingNode = myGraph.getNode(j);
					int comparingNodeType = comparingNode.getValue().Spot.myType;
					// Spot types 0 and 1 are never linked to each other; any other type pair goes
					// on to the distance test.
					if (spotType == 0 && (comparingNodeType == 1))
						continue;
					if ((spotType == 1) && (comparingNodeType == 0))
						continue;
					Vector2 comparingPosition = comparingNode.getValue().myPosition;
					float distance = (position - comparingPosition).magnitude;
					if (farestNode + comparingNode.getValue().myRadius > distance)
					{
						node.linkBiDirection(comparingNode);
					}
				}
			}

			if (myTechnicalObject != null)
			{
				myTechnicalObject.destroy();
			}

			// In the editor, only spots whose objects are active get mySpotData, and lines are
			// drawn from each active spot to each active linked spot, offset to z -1 under the
			// technical layer.
			if (GameContext.isEditorMode())
			{
				myTechnicalObject = createObject<BaseObject>();
				myTechnicalObject.name = "Techinal Layer";

				for (int i = 0; i < myGraph.getNodesCount(); ++i)
				{
					Node<SpotNode> node = myGraph.getNode(i);
					TransformDataComponent2 nodeEntity = node.getValue().myEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
					if (nodeEntity.getBaseObject().gameObject.activeSelf)
					{
						node.getValue().myEntity.getComponent<SpotComponent>(SpotComponent.TypeId).Spot.mySpotData =  node.getValue();
						List<Node<SpotNode>> children = node.getChildren();
						for (int k = 0; k < children.Count; k++)
						{
							TransformDataComponent2 childrenNodeEntity = children[k].getValue().myEntity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
							if (childrenNodeEntity.getBaseObject().gameObject.activeSelf)
							{
								Component line = DrawUtils.createLine(
									nodeEntity.getBaseObject().transform.position + new Vector3(0, 0, -1),
									childrenNodeEntity.getBaseObject().transform.position + new Vector3(0, 0, -1),
									0.025f, 0.025f);
								line.transform.SetParent(myTechnicalObject.transform);
							}
						}
					}
				}
			}
			else
			{
				// Outside the editor the technical layer stays empty, and every spot gets its
				// mySpotData.
				myTechnicalObject = createObject<BaseObject>();
				myTechnicalObject.name = "Techinal Layer";

				for (int i = 0; i < myGraph.getNodesCount(); ++i)
				{
					Node<SpotNode> node = myGraph.getNode(i);
					Spot spot = node.getValue().Spot;
					spot.mySpotData = node.getValue();
					RendererHolder holder = spot.rendererHolder;
					// Mobile shows spots as white at 15% alpha unless the "ShowSpotsInPlayMode"
					// debug flag (default true) turns them off; other platforms always hide them.
					if (FeatureFlags.isMobilePlatform())
					{
						Color col = UnityEngine.Color.white;
						col.a = 0.15f;
						holder.setColor(col);
						holder.Enabled = DebugConfig.getBool("ShowSpotsInPlayMode", true);
					}
					else
					{
						holder.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns the index in mySpots of the spot nearest to position, or -1 when there are no
		/// spots. It compares squared 2D distances, which gives the same order as real distances
		/// without a square root, and it ignores z. On ties, the lowest index wins because the test
		/// is strict. In the editor, the scan also resets each spot's frame to its type.
		/// </summary>
		public int findNearestSpotIndex(Vector3 position)
		{
			int nearestIndex = -1;
			EntityCollection<Entity> spotEntities = this.getSpots();
			if (spotEntities.size() > 0)
			{
				float resultDistance = float.MaxValue;
				for (int i = 0; i < spotEntities.size(); ++i)
				{
					Spot spot = spotEntities.get(i).getComponent<SpotComponent>(SpotComponent.TypeId).Spot;
					if (GameContext.isEditorMode())
					{
						spot.setFrame(spot.getType());
					}
					
					Vector2 spotPosition =  spotEntities.get(i).getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getPosition();
					float distance = ((Vector2)position - spotPosition).sqrMagnitude;
					if (distance < resultDistance)
					{
						resultDistance = distance;
						nearestIndex = i;
					}
				}
			}
			return nearestIndex;
		}

		/// <summary>
		/// Returns the nearest spot using the cached arrays, or null when mySpots is not set yet or
		/// holds no spots. The scan runs from the last index down with a strict test, so on ties
		/// the highest index wins; findNearestSpotIndex picks the lowest, so the two can disagree
		/// on a tie.
		/// </summary>
		public Spot findNearestSpot(Vector3 position)
		{
			if (!isSpotInfoInited)
			{
				EntityCollection<Entity> spotEntities = this.getSpots();

				if (spotEntities == null)
					return null;

				for (int i = 0; i < spotEntities.size(); ++i)
				{
					Spot spot = spotEntities.get(i).getComponent<SpotComponent>(SpotComponent.TypeId).Spot;
					_spots.set(i, spot);
					_spotsPositions.set(i, spotEntities.get(i).getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).getPosition());
				}

				isSpotInfoInited = true;
			}

			int nearestIndex = -1;
			if (_spots.size() > 0)
			{
				float resultDistance = float.MaxValue;
				for (int i = _spots.size() - 1; i >= 0; --i)
				{
					float distance = ((Vector2)position - _spotsPositions.get(i)).sqrMagnitude;
					if (distance < resultDistance)
					{
						resultDistance = distance;
						nearestIndex = i;
					}
				}
			}

			return nearestIndex == -1 ? null : _spots.get(nearestIndex);
		}

		public List<GameEntity> getEntities(int layer)
		{
			return myGameObjects[layer];
		}

		public EntityCollection<Entity> getSpots()
		{
			return mySpots;
		}

		/// <summary>
		/// Appends the entity to the end of the layer, which gives it the smallest z of that layer
		/// at the next updateZOrder. It also records the layer in LayerState and parents the
		/// entity's object under the grid layer at its position.
		/// </summary>
		public void addEntity(int layer, Entity entity)
		{
			myGameObjects[layer].Add((GameEntity)entity);
			entity.getComponent<LayerState>(LayerState.TypeId).layerNumber = layer;
			TransformDataComponent2 animatorObj = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			getGridLayer().addChild(animatorObj.getBaseObject(), animatorObj.getPosition());
		}

		/// <summary>
		/// Finds the list through the recorded layerNumber, so that value must be current for the
		/// removal to hit the right list.
		/// </summary>
		public void removeEntity(Entity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			myGameObjects[drawerSpace.layerNumber].Remove((GameEntity)entity);
		}

		/// <summary>
		/// Removes the entity from its recorded layer and appends it to the new one, placing it at
		/// the top of that layer.
		/// </summary>
		public void changeEntityLayer(int layer, Entity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			myGameObjects[drawerSpace.layerNumber].Remove((GameEntity)entity);
			addEntity(layer, entity);
		}

		/// <summary>
		/// Swaps the entity with its next neighbour; nothing happens when it is already last.
		/// </summary>
		public void moveEntityUpOnLayer(Entity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			List<GameEntity> entities = this.myGameObjects[drawerSpace.layerNumber];
			int index = entities.IndexOf((GameEntity)entity);
			if (index == entities.Count - 1)
				return;
			
			GameEntity tmp = entities[index + 1];
			entities[index + 1] = (GameEntity)entity;
			entities[index] = tmp;
		}

		/// <summary>
		/// Swaps the entity with its previous neighbour; nothing happens when it is already first.
		/// </summary>
		public void moveEntityDownOnLayer(Entity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			List<GameEntity> entities = this.myGameObjects[drawerSpace.layerNumber];
			int index = entities.IndexOf((GameEntity)entity);
			if (index == 0)
				return;
			
			GameEntity tmp = entities[index - 1];
			entities[index - 1] = (GameEntity)entity;
			entities[index] = tmp;
		}


		/// <summary>
		/// Moves the entity to the end of its layer list.
		/// </summary>
		public void moveEntityTopUpOnLayer(Entity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			List<GameEntity> entities = this.myGameObjects[drawerSpace.layerNumber];
			int index = entities.IndexOf((GameEntity)entity);
			if (index == entities.Count - 1)
				return;
			
			entities.RemoveAt(index);
			entities.Add((GameEntity)entity);
		}

		/// <summary>
		/// Moves the entity to the start of its layer list.
		/// </summary>
		public void moveEntityTopDownOnLayer(GameEntity entity)
		{
			LayerState drawerSpace = entity.getComponent<LayerState>(LayerState.TypeId);
			List<GameEntity> entities = this.myGameObjects[drawerSpace.layerNumber];
			int index = entities.IndexOf(entity);
			if (index == 0)
				return;
			
			entities.RemoveAt(index);
			entities.Insert(0, entity);
		}


		/// <summary>
		/// Keeps the group's relative order. For example, layer [a,b,c,d] with input [c,a] sorts to
		/// [a,c], then a goes to the end ([b,c,d,a]) and c goes to the end ([b,d,a,c]).
		/// </summary>
		public void moveEntitiesTopUpOnLayers(List<GameEntity> entities)
		{
			entities = sortByLayerAndPositionOnLayer(entities);

			for (var i = 0; i < entities.Count; i++)
			{
				moveEntityTopUpOnLayer(entities[i]);
			}
		}

		/// <summary>
		/// Walks the sorted group backwards so its relative order survives. For example, [a,b,c,d]
		/// with input [d,b] sorts to [b,d], then d goes to the front ([d,a,b,c]) and b goes to the
		/// front ([b,d,a,c]).
		/// </summary>
		public void moveEntitiesTopDownOnLayers(List<GameEntity> entities)
		{
			entities = sortByLayerAndPositionOnLayer(entities);

			for (int i = entities.Count-1; i >= 0; i--)
			{
				moveEntityTopDownOnLayer(entities[i]);
			}
		}

		/// <summary>
		/// Sorts the caller's list in place and returns that same list. Entities are ordered by
		/// layer, then by their current index in that layer's list.
		/// </summary>
		List<GameEntity> sortByLayerAndPositionOnLayer(List<GameEntity> entities)
		{
			entities.Sort(delegate (GameEntity x, GameEntity y)
			{
				int xlayer = x.getComponent<LayerState>(LayerState.TypeId).layerNumber;
				int ylayer = y.getComponent<LayerState>(LayerState.TypeId).layerNumber;
				if (xlayer == ylayer)
				{
					List<GameEntity> layerEntities = this.myGameObjects[xlayer];
					return (layerEntities.IndexOf(x) - layerEntities.IndexOf(y));
				}
				return xlayer - ylayer;
			});
			return entities;
		}

		/// <summary>
		/// Swaps whole layer lists and rewrites each moved entity's layerNumber; equal or
		/// out-of-range indices do nothing. Z values are not recomputed here.
		/// </summary>
		public void swapLayers(int layer, int anotherLayer)
		{
			if (layer == anotherLayer || layer < 0 || anotherLayer < 0 ||
			    layer >= myGameObjects.Length || anotherLayer >= myGameObjects.Length)
				return;

			List<GameEntity> tmp = myGameObjects[layer];
			for (int i = 0; i < tmp.Count; i++)
			{
				tmp[i].getComponent<LayerState>(LayerState.TypeId).layerNumber = anotherLayer;
			}
			
			List<GameEntity> another = myGameObjects[anotherLayer];
			for (int i = 0; i < another.Count; i++)
			{
				another[i].getComponent<LayerState>(LayerState.TypeId).layerNumber = layer;
			}
			
			myGameObjects[layer] = another;
			myGameObjects[anotherLayer] = tmp;
		}

		/// <summary>
		/// Assigns z from the end of the list toward the start. The start value is
		/// -(layer*LAYERS_DISTANCE) - 0.001*count, and each live entity adds 0.001. For example,
		/// layer 2, distance 25 and 3 entities give -50.003, -50.002 and -50.001 to indices 2, 1
		/// and 0. Dead entities are removed from the list on the way and get no z.
		/// </summary>
		public void updateZOrder(int layer)
		{
			List<GameEntity> entities = myGameObjects[layer];
			float z = -(layer * LAYERS_DISTANCE);
			z -= 0.001f * entities.Count;
			for (int i = entities.Count - 1; i >= 0; i--)
			{
				GameEntity entity = entities[i];
				if (entity.isAlive())
				{
					entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId).z = z;
					z += 0.001f;
				}
				else
				{
					entities.RemoveAt(i);
				}
			}
		}

		public void updateZOrder()
		{
			for (int i = 0; i < myGameObjects.Length ; i++)
			{
				updateZOrder(i);
			}
		}

		/// <summary>
		/// Runs after loading. It sets z first, then collects spots and builds the graph, which
		/// clears old blockers. Only then does it attach blockers, because attaching uses
		/// findNearestSpot and the mySpotData that buildGraph assigns.
		/// </summary>
		private void initAfterLoading()
		{
			updateZOrder();

			mySpots = GameContext.engine.getEntities(GameContext.engine.allOfComponents(typeof(SpotComponent)).build());
			buildGraph();

			EntityCollection<Entity> entities = GameContext.engine.getEntities(GameContext.engine.allOfComponents(typeof(ActionCleanupComponent)).build());
			// Listens for removal of entities with an InteractionComponent so that their name and
			// registry entries get removed.
			GameContext.engine.addEntityListener(GameContext.engine.anyOfComponents(typeof(InteractionComponent)).build(), new NamedObjects());

			for (int j = 0; j < entities.size(); j++)
			{
				GameEntity blockerEntity = (GameEntity) entities.get(j).asEntity();

				// A spot blocker marks the spot nearest to each of its "blocker" dots. With no
				// dots, it marks the spot nearest to its own position. The spots it marks are
				// stored in its WorkState under "BlockedSpot".
				if (blockerEntity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId).myGameObjectDescriptor.isSpotBlocker())
				{
					BlockerComponent blocker = blockerEntity.getComponent<BlockerComponent>(BlockerComponent.TypeId);
					BoolFlagSet<Dot> dots = new BoolFlagSet<Dot>(8);
					BoolFlagSet<Spot> s = new BoolFlagSet<Spot>(8);
					
					blocker.getVectors(SystemStrings.str_blocker,dots);

					if (dots.size()>0)
					{
						for (int i = 0; i < dots.size(); i++)
						{
							Spot nearestSpot =  findNearestSpot(BlockerComponent.calculatePositionFromEntityToSpace(blockerEntity, dots.get(i), null, false));
                            
							if (nearestSpot!=null)
							{
                                s.add(nearestSpot);
                                nearestSpot.mySpotData.addBlocker(blockerEntity);
							}
						}
					}
					else
					{
						Spot spot = findNearestSpot(BlockerComponent.getPosition(blockerEntity, null));
						
						if (spot != null)
						{
							s.add(spot);
							spot.mySpotData.addBlocker(blockerEntity);
						}
					}
					blockerEntity.getComponent<WorkState>(WorkState.TypeId).values.set(str_BlockedSpot,s);
				}
			}

			updateUpPositions();
			// Tasks are rebuilt from scratch, so calling this again does not duplicate them.
			myTasks.Clear();

			ni.game.logic.Trigger[] triggers = getTriggers();
			Task task;
			for (int i = 0; i < triggers.Length; i++)
			{
				// Only actions shaped as "prefix.suffix" are handled: "levelTask.X" becomes a
				// Task, and "weather.stop" or "weather.stopLightning" becomes a listener. Anything
				// else is ignored.
				String[] actions = triggers[i].getAction().Split('.');
				if (actions.Length == 2)
				{
					if (actions[0] == "levelTask")
					{
						task = new Task();
						task.init(actions[1], triggers[i]);
						myTasks.Add(task);
					}
					else if (actions[0] == "weather")
					{
						ni.game.logic.Trigger trigger = triggers[i];
						if (actions[1] == "stop")
						{
							listenEvents<TriggerEvent>(
								delegate(TriggerEvent evt)
								{
									// Reacts only when the event carries this trigger's exact
									// action string and its condition check passes.
									if (evt.TRIGGER_ACTION == trigger.getAction() && evt.TRIGGER_CONDITION.check())
									{
										stopWeather();
									}
								});
						}
						else if (actions[1] == "stopLightning")
						{
							listenEvents<TriggerEvent>(
								delegate(TriggerEvent evt)
								{
									if (evt.TRIGGER_ACTION == trigger.getAction() && evt.TRIGGER_CONDITION.check())
									{
										stopLightning();
									}
								});
						}
						
					}
				}
			}

			listenEvents<EntityClickEvent>(delegate (EntityClickEvent evt)
			{
				// The click bounce runs through the gameplay job manager instead of inside the
				// event handler.
				GameContext.gameplayJobManager.schedule(0, delegate
				{
					TweenComponent bounceComponent = evt.myEntity.getComponent<TweenComponent>(TweenComponent.TypeId);

					// Reuse the tween if it still exists, otherwise create it anew
					if (bounceComponent != null)
					{
						// The tween for this entity is stored under the click key; an existing one
						// is un-reversed and replayed, otherwise one is created and stored first.
						App.Settings.Tween lt = bounceComponent.timeScaleTween(SystemStrings.str_click);
						if (lt != null)
							lt.reverse(false);
						else
						{
							lt = TweenFactory.createClickTween(evt.myEntity, true);
							bounceComponent.addTimeScaleTween(SystemStrings.str_click, lt);
						}

						lt.play();
						TweenManager.playRandomScaleSoundIfCan(lt);

					}
				}, "EntityClickEvent", false, 0);
			});

			EntityCollection<Entity> animators = GameContext.engine.getEntities(GameContext.engine.allOfComponents(typeof(AnimationFinalizer)).build());
			for (int i = 0; i < animators.size(); i++)
			{
				AnimationFinalizer animatorComponent = animators.get(i).getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
				// Only runnable animators whose objects are active receive this single update
				// during setup.
				if (animatorComponent.isRunnable && animatorComponent.animator.isActiveDeeply())
				{
					animatorComponent.animator.update(0,1);
				}
			}
		}

		public override void onLoaded()
		{
			AppBootstrap.enableLogging(true);

			// initAfterLoading is deferred through the job manager rather than called from
			// onLoaded directly.
			GameContext.jobManager.schedule(0, delegate
			{
				initAfterLoading();
			}, "initAfterLoading", false, 0);
		}

		/// <summary>
		/// Passes the grid layer's z to every mesh animator or interaction entity that has a base
		/// object, so each can place its upper parts.
		/// </summary>
		private void updateUpPositions()
		{
			EntityCollection<Entity> entities = GameContext.engine.getEntities(
				GameContext.engine.anyOfComponents(typeof(MeshAnimatorComponent), typeof(InteractionComponent)).build());
			float gridZ = getGridLayer().transform.position.z;
			for (int i = 0; i < entities.size(); i++)
			{
				TransformDataComponent2 drawer = ((GameEntity) entities.get(i).asEntity()).getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				if (drawer!=null && drawer.getBaseObject() != null)
				{
					drawer.getBaseObject().updateUpPartsPosition(gridZ);
				}
			}
		}
		
		/// <summary>
		/// Hook that places each deserialized entity; by default it appends the entity to the layer
		/// given by its array position.
		/// </summary>
		protected virtual void onEntityLoaded(int layer, Entity entity)
		{
			addEntity(layer, entity);
		}
		
		/// <summary>
		/// Expects a "layers" array in which item i holds layer i's "objects". Each object is built
		/// by createEntity and passed to onEntityLoaded, so the JSON must not list more layers than
		/// FeatureFlags allows.
		/// </summary>
		protected override void _unSerializeImpl(JsonSerializer serializer,bool callOnCreate)
		{
			base._unSerializeImpl(serializer,callOnCreate);

			JsonSerializer.Array layers = serializer.getArray("layers");
			for (int i = 0; i < layers.size(); i++)
			{
				JsonSerializer.Array array = layers.getItem(i).getArray("objects");
				for (int j = 0; j < array.size(); j++)
				{
					Entity entity = createEntity(array.getItem(j));
					onEntityLoaded(i, entity);
				}
			}
			
			EELevelObject levelObject = (EELevelObject) LevelObject.getLevelObject();
			// Sorting and the z update go through the object returned by
			// LevelObject.getLevelObject(), not through this directly.
			for (int i = 0; i < FeatureFlags.getLayersCount(); ++i)
			{
				// YOrderComparer puts higher y first, so after updateZOrder an entity lower on
				// screen gets a smaller z. List.Sort is not stable, so entities with equal y may
				// swap places.
				levelObject.getEntities(i).Sort(new YOrderComparer<GameEntity>());
			}
			levelObject.updateZOrder();
			
			addDestroyHandler(new HookHandler(destroyCallback));

			if (!GameContext.isEditorMode())
			{
				updateZOrder();
			}
		}

		/// <summary>Tints every object of the level by the shade (1 their own colour, 0.5 darkened), keeping their transparency.</summary>
		public void setObjectsShade(float shade)
		{
			for (int layer = 0; layer < myGameObjects.Length; layer++)
				foreach (GameEntity entity in myGameObjects[layer])
				{
					// Entities without a mesh animator are skipped.
					MeshAnimatorComponent animator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
					if (animator == null || animator.getMeshAnimator() == null)
						continue;
					RendererHolder holder = animator.getMeshAnimator().rendererHolder;
					holder.setRGBT(new Vector4(shade, shade, shade, holder.rgbt.w));
				}
		}

		public Task getTask(int index)
		{
			return myTasks[index];
		}

		public int getTaskIndex(Task task)
		{
			return myTasks.IndexOf(task);
		}

		public int getTasksCount()
		{
			return myTasks.Count;
		}

		/// <summary>
		/// Makes one pass that swaps a complete task with a following incomplete one. For example,
		/// [C,I,I] becomes [I,I,C], while [C,C,I] becomes only [C,I,C]; further calls continue the
		/// ordering.
		/// </summary>
		public void sortTasks()
		{
			if (getTasksCount() <= 1)
				return;

			for (int i = 0; i < getTasksCount() - 1; ++i)
			{
				Task task0 = myTasks[i];
				if (task0.isComplete() && !myTasks[i + 1].isComplete())
				{
					myTasks[i] = myTasks[i + 1];
					myTasks[i + 1] = task0;
				}
			}
		}

		/// <summary>
		/// Holder for the task-completion listener, so stopTasksListening can remove it.
		/// </summary>
		private IListenerHolder myTriggerEventListenerHolder;

		public void startTasksListening()
		{
			// On any "levelTask.*" trigger event, fires "levelCompleted" when the task list is not
			// empty and every task is complete. It fires again on each later such event while all
			// tasks stay complete.
			myTriggerEventListenerHolder = listenEvents<TriggerEvent>(delegate (TriggerEvent evt)
			{
				String[] actions = evt.TRIGGER_ACTION.Split('.');
				if (actions.Length == 2 && actions[0] == "levelTask" && myTasks.Count != 0)
				{
					for (var i = 0; i < myTasks.Count; i++)
					{
						if (!myTasks[i].isComplete())
						{
							return;
						}
					}
					GameContext.eventBus.fireEvent(new TriggerCompletedEvent("levelCompleted"));
				}
			});
		}

		public void stopTasksListening()
		{
			if (myTriggerEventListenerHolder != null)
			{
				myTriggerEventListenerHolder.unlisten();
				myTriggerEventListenerHolder = null;
			}
		}

		/// <summary>
		/// Writes layers in array order, which _unSerializeImpl reads back as layer indices.
		/// </summary>
		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			
			JsonSerializer.Array layers = serializer.addArray("layers");
			
			for (int i = 0; i < myGameObjects.Length; ++i)
			{
				JsonSerializer jsonLayer = layers.addItem();
				List<GameEntity> layer = myGameObjects[i];
				
				JsonSerializer.Array objects = jsonLayer.addArray("objects");
				for (int j = 0; j < layer.Count; ++j)
				{
					JsonSerializer gameObject = objects.addItem();
					GameEntity entity = layer[j];

					// Each entity's layerNumber is reset to the list it is saved from, so the
					// written value always agrees with the layer it is loaded into.
					entity.getComponent<LayerState>(LayerState.TypeId).layerNumber = i;

					EntityUtils.serialize(entity, gameObject);
				}
			}
		}

		protected override void onCreated()
		{
			// Registers for updates before the base class runs its own creation logic.
			registerForUpdates();
			base.onCreated();
		}

		private static readonly List<Str> spotTypeNamesList = new List<Str>()
		{
			Str.create("spot_blue"),
			Str.create("spot_yellow"),
			Str.create("spot_green")
		}; 

		public static List<Str> getSpotTypeNames()
		{
			return spotTypeNamesList;
		}

		/// <summary>
		/// Adds the components every level entity shares. When the drawer object has no entity, a
		/// new entity with a TransformDataComponent2 is created first.
		/// </summary>
		private static GameEntity _createEntity(GameEntity entity)
		{
			if (entity == null)
			{
				entity = GameContext.engine.createEntity();
				entity.add(GameContext.engine.getComponentKey<TransformDataComponent2>());
			}
			
			entity.add(GameContext.engine.getComponentKey<StateComponent>());
			entity.add(GameContext.engine.getComponentKey<EntityRegistry>());
			entity.add(GameContext.engine.getComponentKey<LayerState>());
			entity.add(GameContext.engine.getComponentKey<WorkState>());
			entity.add(GameContext.engine.getComponentKey<ActivatableComponent>());
			return entity;
		}
		
		/// <summary>
		/// Builds a spot entity of the given type: it creates the Spot drawer, links it to the
		/// SpotComponent and the transform component, names the entity "spot", and makes hover
		/// enter and leave fire events for the entity.
		/// </summary>
		public static GameEntity createEntityForSpot(int type)
		{
			Spot spot = createObject<Spot>();

			GameEntity entity = _createEntity(spot.getEntity());

			// SPOT COMPONENT
			SpotComponent spotComponent = entity.getComponent<SpotComponent>(GameContext.engine.getComponentKey<SpotComponent>());
			spotComponent.Spot = spot;

			spotComponent.Spot.setup(0.24f, GameContext.isEditorMode());
			spotComponent.Spot.setType(type);
			
			InteractionComponent entityIdentified = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			entityIdentified.setName(Str.create("spot"));
			BlockerComponent stateComponent = entity.getComponent<BlockerComponent>(GameContext.engine.getComponentKey<BlockerComponent>());
			stateComponent.reset();
			stateComponent.setNamed(entityIdentified.getNamedInstance());

			TransformDataComponent2 drawComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			drawComponent.setDrawer(spotComponent.Spot);
			drawComponent.visible = true;

			spotComponent.Spot.transform.position = new Vector3(0, 0, 0.001f);

			spotComponent.Spot.addOnHoverEnterDelegate(delegate()
			{
				GameContext.eventBus.fireEvent(new EntityHoverEnterEvent(entity));
			});
			spotComponent.Spot.addOnHoverLeaveDelegate(delegate()
			{
				
				GameContext.eventBus.fireEvent(new EntityHoverLeaveEvent(entity));
			});

			return entity;
		}

		/// <summary>
		/// Builds an entity around a mesh animator loaded by name. Without a serializer it uses
		/// camera 6, the default sequence FPS and layer 0. With a serializer, missing keys give
		/// camera 0, and tiling scales of 1 when tiling is on.
		/// </summary>
		public static GameEntity createEntityForAnimator(Str meshAnimatorObjectName,Str sequenceName=null, JsonSerializer serializer = null)
		{
			BaseObject meshAnimator = AnimatorRegistry.createFromResource(meshAnimatorObjectName, true, false);

			GameEntity entity = _createEntity(meshAnimator.getEntity());
			
			Str locale = Str.Empty;
			int camera = 6;
			int fps = 0;
			int layerNumber = 0;
			
			bool useAlphaWithCollider = true;
			bool enableAtRuntime = true;
			bool stopAnimation = false;
			bool useTiling = false;
			float tilingScaleX = 0;
			float tilingScaleY = 0;

			if (serializer != null)
			{
				locale = serializer.getStr("name.locale");
				layerNumber = serializer.getInt("layerNumber", 0);
				fps = serializer.getInt("fps", 0);
				camera = serializer.getInt("camera", 0);
				useAlphaWithCollider = serializer.getBool("useAlphaWithCollider", true);
				enableAtRuntime = serializer.getBool("enableAtRuntime", true);
				stopAnimation = serializer.getBool("stopAnimation", false);
				
				useTiling = serializer.getBool("useTiling", false);
				tilingScaleX = serializer.getFloat("tilingScaleX", 1);
				tilingScaleY = serializer.getFloat("tilingScaleY", 1);
			}


			TransformDataComponent2 drawComponent = entity.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			drawComponent.setDrawer(meshAnimator);
			drawComponent.visible = true;
			entity.getComponent<RendererComponent>(RendererComponent.TypeId).enableRender = true;
		
			InteractionComponent entityIdentifyComponent = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			entityIdentifyComponent.setName(meshAnimatorObjectName);
			entityIdentifyComponent.setLocale(locale);
			
			entity.getComponent<LayerState>(LayerState.TypeId).layerNumber = layerNumber;
				
			BlockerComponent stateComponent = entity.getComponent<BlockerComponent>(GameContext.engine.getComponentKey<BlockerComponent>());
			stateComponent.reset();
			stateComponent.setNamed(entityIdentifyComponent.getNamedInstance());

			ActivatableComponent activatableComponent = entity.getComponent<ActivatableComponent>(ActivatableComponent.TypeId);
			activatableComponent.myEnableLocked = true;

			meshAnimator.transform.position = new Vector3(0, 0, 0.001f);

			MeshAnimatorComponent animComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);
			if (animComponent != null)
			{
				if (!Str.isNullOrEmpty(sequenceName))
				{
					try
					{
						// When setting the requested sequence throws NullArgumentException, the
						// animator falls back to its default sequence with a normal switch.
						animComponent.getMeshAnimator().setSequence(sequenceName, animComponent.FRAME_ANIMATOR_SWITCH_TYPE);
					}
					catch (NullArgumentException)
					{
						animComponent.getMeshAnimator().setSequence(
							animComponent.getMeshAnimator().getDefaultSequence(), SequenceSwitchType.Normal);
					}
				}
				else
				{
					animComponent.getMeshAnimator().setSequence(
						animComponent.getMeshAnimator().getDefaultSequence(), SequenceSwitchType.Normal);
				}
				animComponent.getMeshAnimator().setCameraIndex(camera);
			
				// An fps of 0 or less keeps the sequence's own speed.
				if (fps > 0)
				{
					animComponent.getMeshAnimator().setCurrentSequenceFPS(fps);
				}
			}

		meshAnimator.rendererHolder.useAlphaWithCollider = useAlphaWithCollider;
		
			AnimationFinalizer frameAnimatorComponent = entity.getComponent<AnimationFinalizer>(AnimationFinalizer.TypeId);
			if (frameAnimatorComponent != null)
			{
				frameAnimatorComponent.SetEnabledAtRuntime(enableAtRuntime);
				// The editor always keeps the animator enabled; "enableAtRuntime" takes effect
				// only outside the editor.
				meshAnimator.setEnabled(GameContext.isEditorMode() ? true : enableAtRuntime);
				frameAnimatorComponent.SetStopAnimation(stopAnimation);
				// With "stopAnimation", the finalizer is finished right away; otherwise it is
				// completed.
				if (stopAnimation)
				{
					frameAnimatorComponent.Finish(null, SequenceSwitchType.Normal);
				}
				else
				{
					frameAnimatorComponent.Complete();
				}
			}

			// Size and scale come from the per-name config, not from the JSON.
			AnimationTimings defaultConfig = TransformDataComponent2.getConfigInfo(meshAnimatorObjectName);
			float currentWidth = defaultConfig.width;
			float currentHeight = defaultConfig.height;

			drawComponent.setWidth(currentWidth);
			drawComponent.setHeight(currentHeight);
			drawComponent.setWidthScale(defaultConfig.widthScale);
			drawComponent.setHeightScale(defaultConfig.heightScale);
			drawComponent.update();
			
			if (useTiling)
			{
				meshAnimator.rendererHolder.tiling(tilingScaleX,tilingScaleY);
				meshAnimator.rendererHolder.updateShader();
			}

			// Hovering records this entity in HoverState, as the current hit on enter and as the
			// last hit on leave.
			meshAnimator.addOnHoverEnterDelegate(delegate()
			{
				HoverState.currentHitEntity = entity;
			});
			meshAnimator.addOnHoverLeaveDelegate(delegate()
			{ 
				HoverState.lastHitEntity = entity;
			});

			EntityRegistry.initAnimator(entity);
			return entity;
		}
		
		/// <summary>
		/// Creates an entity from its "type": "meshAnimator" and "splineAnimator" build an
		/// animator, and "spot" builds a spot of type "t". Any other type returns null without
		/// further processing.
		/// </summary>
		public static Entity createEntity(JsonSerializer entityJson)
		{
			GameEntity ret = null;
			string type = entityJson.getString("type", "");
			if (type == "meshAnimator" || type == "splineAnimator")
			{
				ret = createEntityForAnimator(entityJson.getStr("name"), entityJson.getStr("sequenceName"), entityJson);
				
				// Force change sequance for upgrades
				MeshAnimatorComponent animComponent = ret.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.TypeId);

				if (animComponent != null)
				{
					// The Force switch type is set after createEntityForAnimator has already
					// picked the sequence, so it applies to later sequence changes only.
					animComponent.FRAME_ANIMATOR_SWITCH_TYPE = SequenceSwitchType.Force;
				}
			}
			else if (type == "spot")
			{
				ret = createEntityForSpot(entityJson.getInt("t", 0));
			}
			
			if (ret != null)
			{
				EntityUtils.unSerialize(ret, entityJson);
				TransformDataComponent2 drawSpaceCmp = ret.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
				
				drawSpaceCmp.x = entityJson.getFloatRounded2("x", 0);
				drawSpaceCmp.y = entityJson.getFloatRounded2("y", 0);

				// Outside the editor, only entities not flagged "isDecor" are bound to the entity
				// manager.
				if (!GameContext.isEditorMode() && !entityJson.getBool("isDecor", false))
				{
					GameContext.entityManager.bindEntity(ret);
				}
			}

			return ret;
		}

		/// <summary>
		/// By default no buildings are upgraded and false is returned; subclasses may override.
		/// </summary>
		public virtual bool upgradeAllBuildings()
		{
			return false;
		}


		/// <summary>
		/// Applies the production speed coefficient to every entity with the label, where 1 means
		/// no boost. With 1, the bounce tweens are destroyed and the label listener stops
		/// listening. With any other value, the tweens play and entities that get the label later
		/// are boosted through the listener. In both cases, every feature tracked for the label
		/// gets its timerCoeff set to coeff at the end.
		/// </summary>
		protected void applyProductionSpeedBooster(float coeff, Str label)
		{
			// The list is created once per label and kept, so entities that lose the boost stay
			// tracked and are reset to 1 by a later call with coeff 1.
			List<FeatureBase> featuresUnderBoost = myFeaturesUnderBoostProductionSpeed.get(label);
			if (null == featuresUnderBoost)
			{
				featuresUnderBoost = new List<FeatureBase>();
				myFeaturesUnderBoostProductionSpeed.set(label, featuresUnderBoost);
			}

			List<GameEntity> entities = EntityRegistry.entitiesForLabel(label);
			for (int i = entities.Count - 1; i >= 0; i--)
			{
				addBounceScaleEffect(entities[i], coeff, label);
				applyProductionSpeedEffect(entities[i], coeff, label, featuresUnderBoost);
			}

			if (!NIMathUtils.equal(coeff, 1))
			{
				IListenerHolder slh = myAddLabelListeners.get(label);
				if (null == slh)
				{
					// The listener and its captured coeff are created on the first non-1 boost for
					// this label; later calls only switch the same listener back on.
					slh = GameContext.eventBus.registerListener<AddLabelActionEvent>(
						(evt) =>
						{
							if (evt.label == label)
							{
								addBounceScaleEffect(evt.entity, coeff, label);
								// The new entity's production features are boosted as the others
								// are (one already in the list is boosted already).
								applyProductionSpeedEffect(evt.entity, coeff, label, featuresUnderBoost);
								for (int i = 0; i < featuresUnderBoost.Count; ++i)
								{
									featuresUnderBoost[i].timerCoeff = coeff;
								}
							}
						});
					myAddLabelListeners.set(label, slh);
				}
				else
				{
					slh.listen();
				}
			}
			else
			{
				IListenerHolder slh = myAddLabelListeners.get(label);
				if (null != slh)
				{
					slh.unlisten();
				}
			}

			for (int i = 0; i < featuresUnderBoost.Count; ++i)
			{
				featuresUnderBoost[i].timerCoeff = coeff;
			}
		}

		/// <summary>
		/// Covers the item production and autoproduction features. Each running timer is rescaled
		/// before the feature is tracked. The caller sets the new timerCoeff afterwards, so the
		/// rescale still reads the old one.
		/// </summary>
		private void applyProductionSpeedEffect(GameEntity entity, float coeff, Str label, List<FeatureBase> featuresUnderBoost)
		{
			ActionCleanupComponent cleanupComponent = entity.getComponent<ActionCleanupComponent>(ActionCleanupComponent.TypeId);
			if (cleanupComponent!=null)
			{
				FeatureBase featureBase = cleanupComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_itemProduction);

				if (featureBase != null)
				{
					updateCoeffForRemainingTime(coeff, entity, featureBase);

					if (!featuresUnderBoost.Contains(featureBase))
					{
						featuresUnderBoost.Add(featureBase);
					}
				}

				featureBase = cleanupComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_autoproduction);

				if (featureBase != null)
				{
					updateCoeffForRemainingTime(coeff, entity, featureBase);

					if (!featuresUnderBoost.Contains(featureBase))
					{
						featuresUnderBoost.Add(featureBase);
					}
				}
			}
		}

		/// <summary>
		/// A non-1 coeff plays a bounce tween stored under the label, reusing an existing one after
		/// un-reversing it; coeff 1 destroys that tween.
		/// </summary>
		private void addBounceScaleEffect(GameEntity entity, float coeff, Str label)
		{
			if (!NIMathUtils.equal(coeff, 1))
			{
				TweenComponent bounceFeature = entity.getComponent<TweenComponent>(TweenComponent.TypeId);
				if (null != bounceFeature)
				{
					App.Settings.Tween lt = bounceFeature.timeScaleTween(label);
					if (null != lt)
					{
						lt.reverse(false);
					}
					else
					{
						lt = TweenFactory.createBounceTween(entity, true);
						bounceFeature.addTimeScaleTween(label, lt);
					}

					lt.play();
					TweenManager.playRandomScaleSoundIfCan(lt);
				}
			}
			else
			{
				TweenComponent bounceFeature = entity.getComponent<TweenComponent>(TweenComponent.TypeId);
				if (null != bounceFeature)
				{
					bounceFeature.destroyTween(label);
				}
			}
		}

		/// <summary>
		/// Passes the old/new coefficient ratio to the feature's running timer. For example, a
		/// timerCoeff of 1 boosted to 2 passes 0.5. Entities without WorkState or without a running
		/// timer are left as they are.
		/// </summary>
		private static void updateCoeffForRemainingTime(float coeff, GameEntity entity, FeatureBase feature)
		{
			WorkState s = entity.getComponent<WorkState>(WorkState.TypeId);
			if (s != null)
			{
				TimerTween tween = FeatureBase.getTimerTweenForFeature(s, feature.id);
				if (null != tween)
				{
					tween.setCoeffForRemainingTime(feature.timerCoeff / coeff);
				}
			}
		}

		/// <summary>
		/// Entity listener that only acts on removal: it unregisters the entity's name, when it has
		/// one, and its registry entry.
		/// </summary>
		private class NamedObjects : IEntityListener
		{
			public void entityAdded(Entity entity)
			{
			}

			public void entityRemoved(Entity entity)
			{
				InteractionComponent identifyComponent = entity.getComponent<InteractionComponent>(InteractionComponent.TypeId);
				if (!Str.isNullOrEmpty(identifyComponent.getName()))
				{
					InteractionComponent.unregisterNamed(identifyComponent.getName(), (GameEntity) entity.asEntity());
				}
				EntityRegistry.unregister((GameEntity) entity.asEntity());
			}
		}
	}


	/// <summary>
	/// Orders entities for drawing. Entities from a custom layer come after all others and tie
	/// among themselves. The rest are ordered by descending y, so y=5 sorts before y=2.
	/// </summary>
	public class YOrderComparer<T> : IComparer<T> where T : Entity
	{
		public int Compare(T x, T y)
		{
			InteractionComponent xIdComponent = x.getComponent<InteractionComponent>(InteractionComponent.TypeId);
			InteractionComponent yIdComponent = y.getComponent<InteractionComponent>(InteractionComponent.TypeId);

			if (xIdComponent.getIsFromCustomLayer())
			{
				if (yIdComponent.getIsFromCustomLayer())
					return 0;
				else
					return 1;
			}
			
			if (yIdComponent.getIsFromCustomLayer())
				return -1;
			
			
		   TransformDataComponent2 xDrawerComponent = x.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
		   TransformDataComponent2 yDrawerComponent = y.getComponent<TransformDataComponent2>(TransformDataComponent2.TypeId);
			if (xDrawerComponent.y < yDrawerComponent.y)
				return 1;
			else
			{
				if (xDrawerComponent.y > yDrawerComponent.y)
					return -1;
				else
					return 0;
			}
		}
	}
}
